/*
 * Jitters the camera's local position around the position captured in OnEnable while shake stays
 * positive, then restores it.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
	
	public Transform camTransform;
	
	public float shake;

	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;
	
	Vector3 originalPos;
	
	void Awake()
	{
		if (camTransform == null)
		{
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}
	
	void OnEnable()
	{
		originalPos = camTransform.localPosition;
	}
	
	void Update()
	{
		if (shake > 0)
		{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			// shake works as a countdown in seconds scaled by decreaseFactor, so shake 0.5 with
			// factor 1 gives about half a second of offsets up to shakeAmount.
			shake -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			shake = 0.0f;
			// While not shaking, the camera is pinned to originalPos every frame.
			camTransform.localPosition = originalPos;
		}
	}
}
