using UnityEngine;

/// <summary>
/// One level: its scene, the manager prefab that runs it, and its rules and rewards.
/// </summary>
[System.Serializable]
public class LevelData
{
    public string levelNames;
    public string levelDetails;
    public string sceneName;
    public GameObject managerPrefab;
    public int laps = 1;
    public int enemyCount;
    public float levelTime;
    public float driftAmount;
    public int levelReward;
    public int levelFailedReward;
    public int levelXp;
    public bool hasTraffic;
    public bool hasTutorial;
    public GameObject tutorialPrefab;
}
