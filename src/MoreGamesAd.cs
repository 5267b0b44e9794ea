using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starts RevMob in Start with app ids keyed by platform and creates a link that ShowMoreGamesAd
/// opens.
/// </summary>
public class MoreGamesAd : MonoBehaviour
{
    private static readonly Dictionary<string, string> REVMOB_APP_IDS = new Dictionary<string, string>()
    {
        {"Android", "YOUR_REVMOB_ANDROID_APP_ID"},
        {"IOS", "YOUR_REVMOB_IOS_APP_ID"}
    };

    private RevMob revmob;
    private RevMobLink link;

    void Start()
    {
        // The game object's name is passed to RevMob together with the id table.
        revmob = RevMob.Start(REVMOB_APP_IDS, gameObject.name);
        if (revmob != null)
        {
            link = revmob.CreateLink();
        }
        else
        {
            Debug.Log("revmob.CreateLink failed. Revmob is null");
        }
    }

    public void ShowMoreGamesAd()
    {
        // Depends on Start having created a link, which happens only when RevMob started
        // successfully.
        link.Open();
    }
}
