/*
 * Tweens the object's local rotation and position to the set targets over Time seconds.
 */
using UnityEngine;

public class TransformRotate : MonoBehaviour {

	public Vector3 MoveTo;
	public Vector3 RotateTo;
	public float Time = 10;
	
	void Start () 
	{
		LeanTween.rotateLocal(gameObject, RotateTo, Time);
		LeanTween.moveLocal(gameObject, MoveTo, Time);
	}
}
