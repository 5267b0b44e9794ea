/*
 * Extension helpers for lazy per-item actions, recursive child lookup by name, transform reset and
 * turning identifiers into spaced words.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.Collections;
using UnityEngine;

public static class Extensions
{
	/// <summary>
	/// Runs lazily: action is applied to each item only as the returned sequence is enumerated.
	/// </summary>
	public static IEnumerable<T> ForEach<T>(this IEnumerable<T> enumeration, Action<T> action) {
		foreach (T item in enumeration) {
			action(item);
			yield return item;
		}
	}

	public static Transform FindChildByName(this Transform t, string name)
	{
		// Depth-first search that checks the transform itself before its children and returns the
		// first match, or null.
		if (t.name == name)
			return t;
		
		for (int i = 0, c = t.childCount; i < c; i++)
		{
			Transform result = FindChildByName(t.GetChild(i), name);
			
			if (result != null)
				return result;
		}
		
		return null;
	}
	
	public static void ResetTransformation(this Transform trans)
	{
		// Position is reset in world space, but rotation and scale are reset locally.
		trans.position = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = new Vector3(1, 1, 1);
	}

	private static MatchEvaluator mi = me => " " + me.Value.ToLower();
	public static string SpaceBeforeCapitals(this string value)
	{
		// Inserts a space before lowered capitals and before a digit run that is not last, so
		// "Level10Best" becomes "Level 10 best".
		string result = Regex.Replace(value, @"(?<=[a-z])(?<x>[A-Z])|(?<=.)(?<x>[A-Z])(?=[a-z])|(?<=[^0-9])(?<x>[0-9])(?=.)", mi);
		return result;
	}
}
