using UnityEngine;

/// <summary>
/// The player's car. The pedals change the speed, the road moves back by it and the phone's tilt steers,
/// except toward a side that a bump blocked.
/// </summary>
public class Drive : MonoBehaviour {
	public static Drive Instance;

	public float MaxSpeed = 300f;
	public float Acceleration = 50f;
	public float BrakeDeceleration = 150f;
	// Divides a speed into world units per second.
	public float SpeedMod = 10f;
	public float SteerSpeed = 10f;
	public float[] GearRatios = { 3.5f, 2.5f, 1.8f, 1.3f, 1f };
	public float RPMPerSpeed = 30f;
	public int ScoreMultiplier = 1;

	public AudioClip CarSoundClip;
	public float CarSoundDefaultPitch = 1f;
	public float CarSoundDefaultVolume = 1f;
	public Camera DriveCamera;
	public AudioSource CarCollideSound;
	public AudioSource CarHootSound;

	public bool AccDown;
	public bool BrakeDown;
	public float CurrentSpeed;
	public int CurrentGear;
	public int RPM;
	public bool Bumping;

	private bool blockedLeft;
	private bool blockedRight;

	void Awake() {
		Instance = this;
	}

	void Update() {
		if (AccDown)
			CurrentSpeed = Mathf.Min(MaxSpeed, CurrentSpeed + Acceleration * Time.deltaTime);
		if (BrakeDown)
			CurrentSpeed = Mathf.Max(0, CurrentSpeed - BrakeDeceleration * Time.deltaTime);

		// Each gear covers an equal share of MaxSpeed.
		CurrentGear = (int)Mathf.Min(GearRatios.Length - 1, CurrentSpeed / MaxSpeed * GearRatios.Length);
		RPM = (int)(CurrentSpeed * GearRatios[CurrentGear] * RPMPerSpeed);

		Game.Instance.MovingRoad.localPosition -= new Vector3(0, 0, CurrentSpeed / SpeedMod * Time.deltaTime);

		float tilt = Input.acceleration.x;
		if ((tilt < 0 && !blockedLeft) || (tilt > 0 && !blockedRight))
			transform.localPosition += new Vector3(tilt * SteerSpeed * Time.deltaTime, 0, 0);
	}

	public void BumpCar() {
		Bumping = true;
		CarCollideSound.Play();
	}

	public void BlockMovement(BumpCollider.CarSides side) {
		if (side == BumpCollider.CarSides.Left)
			blockedLeft = true;
		else
			blockedRight = true;
	}

	public void UnBlockMovement() {
		blockedLeft = false;
		blockedRight = false;
		Bumping = false;
	}
}
