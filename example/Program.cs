// Plays Unity's part for AdvertisementsManager: the scene, the inspector, the frames and the user.
// dotnet run --project example -- [Name=Value...] WORD...
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game
{
  public AdvertisementsManager manager;
  public Image imageFade;
  public Text textLoading;
  public Text textCoins;
  public Button button;
  Dictionary<string, string> printed = new Dictionary<string, string>();

  /// <summary>
  /// Puts the manager on a GameObject with its fade Image and loading Text, fills its inspector
  /// fields (each id its field's name, the ads list under example/ads), then Name=Value words, and
  /// runs the first frame.
  /// </summary>
  public Game(IEnumerable<string> fields)
  {
    GameObject gameObject = new GameObject();
    imageFade = gameObject.AddComponent<Image>();
    textLoading = gameObject.AddComponent<Text>();
    manager = gameObject.AddComponent<AdvertisementsManager>();
    manager.imageFade = imageFade;
    manager.textLoading = textLoading;
    foreach (FieldInfo field in typeof(AdvertisementsManager).GetFields())
    {
      if (field.FieldType == typeof(string))
        field.SetValue(manager, field.Name);
    }
    string ads = Path.Combine(AppContext.BaseDirectory, "ads", "ads.txt");
    manager.dropboxURL = new Uri(ads).AbsoluteUri;
    manager.backupDropboxURL = ads;
    foreach (string field in fields)
    {
      string[] nameValue = field.Split('=', 2);
      typeof(AdvertisementsManager).GetField(nameValue[0]).SetValue(manager, nameValue[1]);
    }
    LoadCoinsPanel();
    SceneManager.sceneLoaded += (scene, mode) => LoadCoinsPanel();
    Engine.Frame();
    Print();
  }

  /// <summary>
  /// scene:NAME loads a scene, wait:SECONDS runs frames, close and skip close the ad on the screen
  /// after or before its end, button hands the scene's cross-promotion Button over; any other word
  /// is a public method of the manager that takes nothing, as a button's OnClick calls it.
  /// </summary>
  public void Do(string word)
  {
    string[] verbArgument = word.Split(':', 2);
    switch (verbArgument[0])
    {
      case "scene":
        SceneManager.LoadScene(verbArgument[1]);
        break;
      case "wait":
        float seconds = float.Parse(verbArgument[1], CultureInfo.InvariantCulture);
        for (int frames = (int)Math.Round(seconds * 1000 / Engine.FrameMilliseconds); frames > 0; frames--)
        {
          Engine.Frame();
          Print();
        }
        break;
      case "close":
        Phone.Close(true);
        break;
      case "skip":
        Phone.Close(false);
        break;
      case "button":
        GameObject gameObject = new GameObject();
        gameObject.SetActive(false);
        button = gameObject.AddComponent<Button>();
        button.image = gameObject.AddComponent<Image>();
        manager.SetCrossPromoButton(button);
        break;
      default:
        MethodInfo method = typeof(AdvertisementsManager).GetMethod(word, Type.EmptyTypes);
        if (method == null)
          throw new ArgumentException("unknown word " + word);
        method.Invoke(manager, BindingFlags.DoNotWrapExceptions, null, null, null);
        break;
    }
    Print();
  }

  void LoadCoinsPanel()
  {
    CoinsPanel coinsPanel = new GameObject().AddComponent<CoinsPanel>();
    textCoins = coinsPanel.gameObject.AddComponent<Text>();
    coinsPanel.textCoins = textCoins;
  }

  // Prints what the player sees and has changed since the last print.
  void Print()
  {
    Print("overlay alpha", imageFade.alpha + " (loading text " + textLoading.alpha + ")");
    Print("coins panel", textCoins.text ?? "-");
    Sprite sprite = button == null ? null : button.image.sprite;
    Print("cross-promotion button image", sprite == null ? "-" : sprite.rect.width + "x" + sprite.rect.height);
  }

  void Print(string what, string value)
  {
    if (printed.TryGetValue(what, out string old) && old == value)
      return;
    printed[what] = value;
    Console.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s] " + what + ": " + value);
  }

  public static void Main(string[] args)
  {
    Game game = new Game(Array.FindAll(args, arg => arg.Contains('=')));
    foreach (string word in Array.FindAll(args, arg => !arg.Contains('=')))
    {
      Console.WriteLine("> " + word);
      try
      {
        game.Do(word);
      }
      catch (Exception e)
      {
        // As Unity's console, a script's exception is logged and the game goes on.
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
      }
    }
    PlayerPrefs.Save();
  }
}
