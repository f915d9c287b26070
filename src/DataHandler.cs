/*
 * Keeps the saved game state in memory and exposes it through a singleton, DataHandler.Instance,
 * that survives scene loads. CarData is a serializable record of one car's ownership, cosmetic
 * part indices, stats and tuning. Awake claims the singleton, passes a fresh GameData to
 * SaveLoadManager.SaveDefualtData and then reloads data from SaveLoadManager. Changes made through
 * the handler stay in memory until Save is called.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[System.Serializable]
public class CarData
{


    public int carID;
    public int color;
    public int price;
    public string carName;
    public bool unlocked;
    public bool bought;
    public bool hasSpoiler;


    public bool usePicker;


    //Vinseel graphic variables 
    public int bonnetSticker;
    public int sideSticker;
    public int wheelRim;
    public int horn;
    public int spoiler;
    public int topLight;
    public int protectionPlate;
    public int texture;

    //upgradeable variables
    public float carAccel;
    public float carSpeed;
    public float handelling;
    public float nos;
    public int SpeedUpgradeCount;
    public int AccelUpgradeCount;
    public int HandllingUpgradeCount;
    public int nosUpgradeCount;

    //Tuning variables
    public int speedTuningValue;
    public int accelTuningValue;
    public int handellingTunngValue;
    public int nosTuneValue;
    public string primaryHex;
    public string secondaryHex;

    public CarData(int id, int color, string carName, bool unlock, bool bought, float accel, float speed, float handling,int price, bool hasSpoiler)
    {
        carID = id;

        this.color = color;
        this.carName = carName;
        unlocked = unlock;
        this.bought = bought;

        this.carAccel = accel;
        this.carSpeed = speed;
        this.handelling = handling;
        // Cosmetic slots start at -1, which VehicleVFX treats as nothing fitted. wheelRim starts
        // at 0 instead, because the rim index is used with no -1 check. Every upgrade count starts
        // at 1.
        this.nos = 2;
        this.SpeedUpgradeCount = 1;
        this.AccelUpgradeCount = 1;
        this.HandllingUpgradeCount = 1;
        this.nosUpgradeCount = 1;
        this.wheelRim = 0;
        this.bonnetSticker = -1;
        this.sideSticker = -1;
        this.horn = -1;
        this.protectionPlate = -1;
        this.spoiler = -1;
        this.topLight = -1;
        this.texture = -1;
        this.price = price;
        this.hasSpoiler = hasSpoiler;
    }


    Color HexToColor(string hex)
    {
        // Expects at least six hex digits with no leading '#': "FF8000" gives r=255, g=128, b=0.
        // Shorter input throws from Substring, and non-hex digits throw from byte.Parse. Alpha is
        // always 255.
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }
}




public class DataHandler : MonoBehaviour
{


    public GameData data;
    public int selectedCarIndex;
    public int selectedLevelIndex;
    public int selectedChapterIndex;
    public int selectedChapterLevel;
    public bool applicationStarted;

    public bool cameFromGameplay;

    private bool freeMode;

    public bool FreeMode
    {
        get { return freeMode; }
        set { freeMode = value; }
    }

    private static DataHandler _instance;

    public static DataHandler Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // The first instance becomes the singleton, and any later copy destroys its own
        // GameObject.
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
        
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        data = new GameData();
        SaveLoadManager.SaveDefualtData(data);
        data = SaveLoadManager.LoadData();
    }

    void Start()
    {
        RuntimeData.Instance.rewardQueue = new Queue<GameReward>();
    }


    /// <summary>
    /// No floor is applied here, so callers must check the balance first or it can go below zero.
    /// </summary>
    public void DecreamentBalance(int amount)
    {
        data.balance -= amount;
    }


    public void IncreamentBalance(int amount)
    {
        data.balance += amount;
    }

    public void Save()
    {
        SaveLoadManager.SaveDate(data);
    }

    public void Load()
    {
        data = SaveLoadManager.LoadData();

    }

    /// <summary>
    /// selectedLevelIndex must already be set, because it indexes RuntimeData's level list.
    /// </summary>
    public void InitializeGameplay()
    {
        LevelData level = RuntimeData.Instance.levels[Instance.selectedLevelIndex];
        Instantiate(level.managerPrefab);

    }

    /// <summary>
    /// Returns the index of the first locked car, so unlocked flags [true, true, false] give 2. If
    /// every car is unlocked, or there are none, it also returns 0, the same as when car 0 is
    /// locked.
    /// </summary>
    public int GetNexCarToUnlock()
    {
        int nextCar = 0;

        for (int i = 0; i < data.carData.Length; i++)
        {
            if (!data.carData[i].unlocked)
            {
                nextCar = i;
                break;
            }
        }
        return nextCar;
    }

    /// <summary>
    /// Only changes memory, so call Save afterwards to keep the unlocks.
    /// </summary>
    public void UnlockAll()
    {
        for (int i = 0; i < data.chapters.Length; i++)
        {
            data.chapters[i].unlocked = true;
        }
        for (int i = 0; i < data.carData.Length; i++)
        {
            data.carData[i].unlocked = true;
        }
        data.removeAds = true; 
    }
}
