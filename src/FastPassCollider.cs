using UnityEngine;

/// <summary>
/// Adds fast-pass score when a bump collider enters while Drive is not in a bump.
/// </summary>
public class FastPassCollider : MonoBehaviour {
	
	public string BumpColliderTag = "BumpCollider";
	public float MinSpeed = 100f;

	// Use this for initialization
	void Start () {
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == BumpColliderTag && !Drive.Instance.Bumping) {
			Game.Instance.AddFastPassScore();
		}
	}
}
