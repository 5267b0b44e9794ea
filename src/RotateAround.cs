/*
 * Spins the object about its Y axis, two full turns every RotateTime seconds, by chaining
 * LeanTween rotations.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {

	public float RotateTime = 2f;

	void Start () {
	
		RotateAroundY();
	}
	

	void RotateAroundY()
	{
		LeanTween.rotateY(this.gameObject, this.transform.eulerAngles.y - 720f, RotateTime).setOnComplete(delegate() {
			RotateAroundY();
		});
	}
}
