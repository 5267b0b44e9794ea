/*
 * Turns trigger contacts between this side collider and another car's bump collider into Drive
 * calls: entering bumps and briefly disables that car's crash collider, staying keeps movement
 * blocked on CarSide, and leaving unblocks it.
 */
using UnityEngine;

public class BumpCollider : MonoBehaviour {
	public enum CarSides
	{ 
		Left, 
		Right 
	}

	public CarSides CarSide;

	public string BumpColliderTag = "BumpCollider";
	public string CarColliderTag = "Car";

	void OnTriggerEnter(Collider other) {
		if (other.tag == BumpColliderTag) {
			if (Game.Instance.TestMode == false) {
				Drive.Instance.BumpCar();
				// Assumes the other collider has a parent whose children include a Car.
				other.transform.parent.GetComponentInChildren<Car>().TurnOffCrashCollider();

				// Cancelling first makes each new bump restart the 0.5 second unblock timer
				// instead of stacking several pending calls.
				CancelInvoke("UnBlockMovement");
				Invoke("UnBlockMovement", 0.5f);
			}
		}
	}
	
	void OnTriggerStay(Collider other) {
		if (other.tag == BumpColliderTag) {
			if (Game.Instance.TestMode == false) {
				Drive.Instance.BlockMovement(CarSide);
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.tag == BumpColliderTag || other.tag == CarColliderTag) {
			if (Game.Instance.TestMode == false) {
				Drive.Instance.UnBlockMovement();
				// The Car turns its crash collider back on only after its own 1 second delay.
				other.transform.parent.GetComponentInChildren<Car>().TurnOnCrashCollider();
			}
		}
	}

	void UnBlockMovement() {
		Drive.Instance.UnBlockMovement();
	}
}
