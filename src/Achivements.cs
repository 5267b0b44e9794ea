using UnityEngine;

/// <summary>
/// Keeps the best score so far.
/// </summary>
public class Achivements : MonoBehaviour {
	public static Achivements Instance;

	public static string BestScoreKey = "BestScoreKey";

	void Awake() {
		Instance = this;
	}

	public void SaveScore(int score) {
		if (score > PlayerPrefs.GetInt(BestScoreKey)) {
			PlayerPrefs.SetInt(BestScoreKey, score);
			PlayerPrefs.Save();
		}
	}
}
