/*
 * Opens the native Android share sheet with fixed text, run as a coroutine through the static
 * Instance set in Awake.
 */
using UnityEngine;
using System.Collections;

public class ShareHandler : MonoBehaviour {

  public static ShareHandler Instance;

  void Awake() {
    Instance = this;
  }

  public void Share() {
    StartCoroutine(HandleShare());
  }

  IEnumerator HandleShare() {
    string shareText = "I'm playing Traffic Racing. #trafficracing Android: http://store-link.example/android iPhone/iPad: http://store-link.example/ios";
    // The title mentions the score only when a Game exists and its TotalScore is positive.
    string shareTitle = Game.Instance != null && Game.Instance.TotalScore > 0 ? "Beat my Score in'Traffic Racing' game : " + Game.Instance.TotalScore : "Check out 'Traffic Racing' game";

    Prime31.EtceteraAndroid.shareWithNativeShareIntent(shareText, shareTitle, shareTitle, null);

    yield return null;
  }
  
}
