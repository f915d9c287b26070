/// <summary>
/// Everything the game saves. A new GameData is a new game: three achievements, four garage cars
/// (the first one owned), three chapters of three levels with the first one open, and the parts
/// owned so far (rim 0 only).
/// </summary>
[System.Serializable]
public class GameData
{
    public string playerName = "Player";
    public int playerXp;
    public int balance = 2000;
    public bool removeAds;
    public int selectedCar;

    public Achievement[] achievements =
    {
        new Achievement(0, "Press A", "Press A five times", 5, 0, false, false, 100),
        new Achievement(1, "Press L", "Press L three times", 3, 0, false, false, 150),
        new Achievement(2, "Press G in singleGo", "Press G three times in one go", 3, 0, false, true, 200)
    };

    public CarData[] carData =
    {
        new CarData(0, 0, "Falcon", true, true, 17f, 100f, 2f, 0, false),
        new CarData(1, 1, "Viper", false, false, 19f, 110f, 2.2f, 1500, false),
        new CarData(2, 2, "Raptor", false, false, 21f, 120f, 2.4f, 3000, true),
        new CarData(3, 3, "Comet", true, false, 18f, 105f, 2.1f, 800, false)
    };

    public ChapterData[] chapters =
    {
        new ChapterData { unlocked = true, enemySpeedMultiplier = 80f },
        new ChapterData { enemySpeedMultiplier = 90f },
        new ChapterData { enemySpeedMultiplier = 100f }
    };

    /// <summary>One flag per career level, in chapter order; 1 means completed.</summary>
    public int[] levelsCompleted = new int[9];

    // Ownership flags: 1 means owned.
    public int[] bonnetStickers = new int[3];
    public int[] sideStickers = new int[3];
    public int[] rims = { 1, 0, 0 };
    public int[] horns = new int[3];
    public int[] spoilers = new int[3];
    public int[] topLights = new int[3];
    public int[] protectionPlates = new int[3];
    public int[] carTexture = new int[3];

    public int[] rimPrices = { 0, 300, 600 };
    public int[] spoilerPrices = { 400, 600, 800 };
}
