using UnityEngine;

/// <summary>
/// Reports a crash to Game when a collider with CrashColliderTag enters, except in test mode.
/// </summary>
public class CrashCollider : MonoBehaviour {

	public string CrashColliderTag = "CrashCollider";

	void OnTriggerEnter(Collider other) {
		if (other.tag == CrashColliderTag && Game.Instance.TestMode == false) {
			Game.Instance.CarCrash();
		}
	}
}
