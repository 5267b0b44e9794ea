/*
 * Moves a traffic car forward along its local z axis at a random speed and slows it behind a
 * slower car with the same tag, flashing brake lights.
 */
using UnityEngine;

public class Car : MonoBehaviour {
	public float Speed;

	public BoxCollider CrashCollider;
	private GameObject brakeLights;
	private float minSpeed;

	// Use this for initialization
	void OnEnable () {
		Speed = Random.Range (CarPool.Instance.MinCarSpeed, CarPool.Instance.MaxCarSpeed);
		brakeLights = transform.FindChildByName ("BrakeLights").gameObject;
		BrakeLightsOff ();
		minSpeed = CarPool.Instance.MinCarSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is divided by Drive's SpeedMod, so Speed 30 with SpeedMod 2 moves 15 units per
		// second.
		transform.localPosition += new Vector3 (0, 0, Speed / Drive.Instance.SpeedMod * Time.deltaTime);
	}

	public void TurnOffCrashCollider() {
		CrashCollider.enabled = false;
	}

	public void TurnOnCrashCollider() {
		// Re-enabling waits one second, while turning off is immediate.
		Invoke ("TurnColliderOnDelayed", 1f);
	}

	void TurnColliderOnDelayed() {
		CrashCollider.enabled = true;
	}

	void OnTriggerStay(Collider other) {
			if (other.tag == gameObject.tag && Speed > other.GetComponent<Car> ().Speed) {
					// Example: Speed 20 behind a car at 15 becomes 14.9; a car already at or below
					// minSpeed is set to minSpeed instead.
					Speed = Speed <= minSpeed ? minSpeed : other.GetComponent<Car> ().Speed - 0.1f;
					brakeLights.SetActive (true);
					// Each frame of contact schedules another switch-off, so the lights stay on
					// until about a second after contact ends.
					Invoke ("BrakeLightsOff", 1.0f);
			}
	}

	void BrakeLightsOff() {
		brakeLights.SetActive (false);
	}
}
