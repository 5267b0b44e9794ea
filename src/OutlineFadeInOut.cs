/*
 * Pulses the alpha of the object's UI Outline effect colour up and down without end, using
 * LeanTween value tweens run from a coroutine that starts a fresh copy of itself at the end of
 * each cycle. FadeSpeed is the number of seconds for each half of the cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OutlineFadeInOut : MonoBehaviour {
	
	private Outline FadeOutline;

	public float FadeSpeed = 1f;

	void Start () 
	{
		FadeOutline = gameObject.GetComponent<Outline>();
		StartCoroutine(FadeOutlineInOut());
	}

	IEnumerator FadeOutlineInOut()
	{
		LeanTween.value (gameObject, 0f, 1f, FadeSpeed).setOnUpdate((float val) => {
			Color tempColor = FadeOutline.effectColor;
			tempColor.a = val;
			FadeOutline.effectColor = tempColor;
		});
		
		// Waiting for the tween's full duration keeps the fade-out from overlapping the fade-in.
		yield return new WaitForSeconds(FadeSpeed);
		
		LeanTween.value (gameObject, 1f, 0f, FadeSpeed).setOnUpdate((float val) => {
			Color tempColor = FadeOutline.effectColor;
			tempColor.a = val;
			FadeOutline.effectColor = tempColor;
		});

		yield return new WaitForSeconds(FadeSpeed);

		// This coroutine ends and a new one takes over; OnDestroy stops whichever one is running.
		StartCoroutine(FadeOutlineInOut());

	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}
}
