using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data that is not saved: the levels, the car and manager prefabs and the music. It lives on the
/// persistent object beside DataHandler; the first instance wins.
/// </summary>
public class RuntimeData : MonoBehaviour
{
    /// <summary>The career levels in chapter order, then the free-race slot last.</summary>
    public LevelData[] levels;
    /// <summary>The manager prefabs in the free race's race-type order.</summary>
    public GameObject[] allManagerPrefabs;
    /// <summary>The garage cars, in the order of GameData.carData.</summary>
    public GameObject[] playerCars;
    public GameObject[] enemyCars;
    public GameObject leaderboardPrefab;
    public AudioClip[] gameplayMusic;
    public Queue<GameReward> rewardQueue;

    private static RuntimeData _instance;

    public static RuntimeData Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }
}
