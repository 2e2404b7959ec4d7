/// <summary>
/// Names of the game's scenes.
/// </summary>
public static class Scenes {
  public const string MINI_GAMES_SCENE = "MiniGames";
  public const string FREE_COINS_SCENE = "FreeCoins";
}
