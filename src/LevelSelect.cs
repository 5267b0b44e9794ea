/*
 * Level selection screen: the normal level always loads, while the desert level loads if already
 * unlocked, is unlocked with credits when enough are held, and otherwise starts an in-app
 * purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelect : MonoBehaviour {
  public GameObject DesertLevelText;
  
  public Text DesertPriceText;
  public GameObject LoadingText;

  public static string DesertUnlockedKey = "DesertUnlockedKey";

  void Start() {
    DesertPriceText.text = string.Format("{0}C", GameVars.UnlockDesertCredits);
    DesertLevelText.SetActive(!GameVars.DesertUnlocked);
  }

  public void ChooseNormal() {
    GameVars.LevelType = Game.LevelType.Normal;

    LoadingText.SetActive(true);
    // The shared game scene loads first in single mode, replacing this menu, then the level scene
    // is added on top of it.
    SceneManager.LoadScene("game_basic");
    SceneManager.LoadScene("game_level_normal", LoadSceneMode.Additive);
  }

  public void ChooseDesert() {
    if (GameVars.DesertUnlocked) {
      GameVars.LevelType = Game.LevelType.Desert;
      
      LoadingText.SetActive(true);
      SceneManager.LoadScene("game_basic");
      SceneManager.LoadScene("game_level_desert", LoadSceneMode.Additive);
    } else {
      if (GameVars.Credits >= GameVars.UnlockDesertCredits) {
        // Credits are deducted and both saves happen before loading, so the unlock persists.
        GameVars.Credits -= GameVars.UnlockDesertCredits;
        GameVars.SaveCredits();
        GameVars.SaveUnlockedDesert();
        
        LoadingText.SetActive(true);
        SceneManager.LoadScene("game_basic");
        SceneManager.LoadScene("game_level_desert", LoadSceneMode.Additive);
      } else {
        IAPManager.Instance.BuyItem("unlock_desert_level");
      }
    }
  }

  public void GoBack() {
    Application.LoadLevel("car_select");
  }
}
