/// <summary>
/// One career chapter of three levels.
/// </summary>
[System.Serializable]
public class ChapterData
{
    public bool unlocked;
    public int[] completeLevels = new int[3];
    /// <summary>The opponents' base top speed in this chapter.</summary>
    public float enemySpeedMultiplier;
}
