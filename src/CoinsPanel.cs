using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's coins display. Each scene's panel sets instance when it wakes, so the manager, which
/// outlives scenes, refreshes the panel of the scene now loaded.
/// </summary>
public class CoinsPanel : MonoBehaviour {
  public static CoinsPanel instance;
  public Text textCoins;

  void Awake()
  {
    instance = this;
  }

  public void refreshNovci()
  {
    textCoins.text = PlayerPrefs.GetInt("MyCoins").ToString();
  }
}
