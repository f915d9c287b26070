/*
 * Runs one race scene. Awake finds the camera rig, start points, waypoints and the main camera's
 * animator. Start spawns the selected player car with its saved stats, picks the player and enemy
 * cars out of cars, resets this race's scores and rewards, and applies the level's laps, traffic
 * and tutorial. CountDown's coroutine later enables every car and sets gameStart, which lets
 * Update drive the HUD. GivePosition sorts cars so index 0 leads, which HandlePerfectRun relies
 * on; UpdateLevel records progress and queues unlock rewards.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using System.Linq;
using System;

public class GameManager : MonoBehaviour
{

    [HideInInspector]
    public int playerPosition;

    #region Object Reference

    public WaypointGroup wayPointGroup;
    public StartPoints startPoints;
    public List<Car> cars;
    public Car playerCar;
    public List<Car> enemyCars;
    public int lapsCount = 1;
    public bool gameover;
    public bool gameStart;

    [HideInInspector]
    public CinemachineStateDrivenCamera virtualCamera;

    [HideInInspector]
    public CinemachineVirtualCameraBase currentCamera;

    [HideInInspector]
    public int currentCamIndex;

    [HideInInspector]
    public Animator camAnimator;

    [HideInInspector]
    public bool pause;
    #endregion

    /// <summary>
    /// Finds the scene's GameManager on first access and caches it; if there is none it logs an
    /// error and returns null, and the next access searches again.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<GameManager>();
            }
            if (_instance == null)
                Debug.LogError("There is no GameManager in the scene active right now");
            return _instance;
        }
    }
    private static GameManager _instance;
    void Awake()
    {
        #region Assign References
        virtualCamera = FindObjectOfType<CinemachineStateDrivenCamera>();
        startPoints = FindObjectOfType<StartPoints>();
       
        wayPointGroup = FindObjectOfType<WaypointGroup>();
        // Camera.main is null when no camera is tagged MainCamera, and this line then throws.
        camAnimator = Camera.main.GetComponent<Animator>();
        #endregion
    }


    [HideInInspector]
    public float perfectTimer;

    /// <summary>
    /// Counts elapsed time only once gameStart is set, and is shown through ShowTimeTillStart.
    /// </summary>
    protected float timeTillStart;
    float postisionTimer;

    public virtual void Start()
    {
        
        StartPlayerCar();

        gameover = false;

        #region finding player and enemies
        // Only the first car of type player is taken; every target car is appended to enemyCars,
        // which is added to here, not replaced.
        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i].CarType == Car.type.player)
            {
                playerCar = cars[i];
                break;
            }
        }

        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i].CarType == Car.type.target)
            {
                enemyCars.Add(cars[i]);
            }
        }
        #endregion

        // Every 2 seconds, starting 2 seconds in, destroyed enemy cars are reset; the method is
        // named by string, so renaming it stops these calls without an error.
        InvokeRepeating("CheckForDestroyedCars", 2, 2);



        //setting current cam , coz while scripting have to write _virtualCamera.gameObject.transform.GetChild(currentCamIndex); instead of only currentCam
        currentCamera = virtualCamera.m_ChildCameras[currentCamIndex];




        // A fresh queue and an empty race record each race, so rewards from UpdateLevel and the
        // scores belong only to this race.
        RuntimeData.Instance.rewardQueue = new Queue<GameReward>();
        PlayerRunTimeData record = PlayerRunTimeData.Instance;
        // The chained assignment sets all five fields to zero.
        record.pos = record.levelScore = record.posScore = record.total = record.takeDowns = 0;
        
        // Lap count comes from the level, where the free race menu writes its chosen laps.
        lapsCount = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].laps;
       

        SetupTraffic();


DataHandler.Instance.cameFromGameplay =false;
SetupTutorial();

    }

    private void SetupTutorial()
    {
        // A tutorial is spawned only when the level both has the flag set and has a prefab.
        if(RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].hasTutorial && RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].tutorialPrefab!=null)
        {
            Instantiate(RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].tutorialPrefab);
        }
    }

    public virtual void EndRace()
    {
       
        // Free mode shows the detail panel and skips the XP award and the cameFromGameplay flag;
        // the XP added in career mode is not saved by this method.
        if(DataHandler.Instance.FreeMode)
        {
            PlayerCanvas.Instance.DetailPanel.GetComponent<Animator>().Play("FadeOut");
            PlayerCanvas.Instance.DetailPanel.GetComponent<CanvasGroup>().interactable = true;
            PlayerCanvas.Instance.DetailPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        else
        {
        PlayerCanvas.Instance.endLevelPanel.GetComponent<Animator>().Play("FadeOut");

        PlayerCanvas.Instance.endLevelPanel.GetComponent<CanvasGroup>().interactable = true;
        PlayerCanvas.Instance.endLevelPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
        DataHandler.Instance.cameFromGameplay = true;
        DataHandler.Instance.data.playerXp += RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].levelXp;
        }

        SoundManager.Instance.endGameSnapShot.TransitionTo(0.5f);
    }


    public virtual void Update()
    {
        //camera has to be selected in each frame
        currentCamera = virtualCamera.m_ChildCameras[currentCamIndex];
        // Before the countdown ends, only the camera reference is refreshed.
        if (!gameStart)
            return;
        timeTillStart += Time.deltaTime;

        PlayerCanvas.Instance.UpdateBoostSlider(playerCar.movement.nosAmount, playerCar.movement.maxNos);


        PlayerCanvas.Instance.ShowTimeTillStart(timeTillStart);
        PlayerCanvas.Instance.ShowDrift(playerCar.movement.drifting, Mathf.Round(playerCar.movement.driftAmount));
    }

    private void SetupTraffic()
    {
        GameObject traffic = GameObject.Find("Traffic");
        if(traffic!=null)
        {
            traffic.SetActive(RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].hasTraffic);
        }
    }

    void StartPlayerCar()
    {
        // The car spawns at the last start point, so startPoints.points must not be empty.
        GameObject car = Instantiate(RuntimeData.Instance.playerCars[DataHandler.Instance.selectedCarIndex], startPoints.points[startPoints.points.Length - 1].position, startPoints.points[startPoints.points.Length - 1].rotation);
        virtualCamera.Follow = car.transform;
        virtualCamera.LookAt = car.transform;
        VehicleMovement movement = car.GetComponent<VehicleMovement>();





        //adding new stats
        CarData cardata = DataHandler.Instance.data.carData[DataHandler.Instance.selectedCarIndex];
        // The saved stats for the same selectedCarIndex that chose the prefab replace the prefab's
        // movement values.
        movement.driveForce = cardata.carAccel;
        movement.terminalVelocity = cardata.carSpeed;
        movement.turnAmount = cardata.handelling;
        movement.maxNos = cardata.nos;


        Car c = car.GetComponent<Car>();
        c.riderName = DataHandler.Instance.data.playerName;



    }


    protected void UpdateLevel()
    {
        if (DataHandler.Instance.FreeMode)
            return;
        DataHandler.Instance.data.chapters[DataHandler.Instance.selectedChapterIndex].completeLevels[DataHandler.Instance.selectedChapterLevel] = 1;
        DataHandler.Instance.data.levelsCompleted[DataHandler.Instance.selectedLevelIndex] = 1;

        int completed = 0;
        // Only the first three levels of the chapter are counted. For example, completeLevels
        // {1,1,0} sums to 2, so no unlock happens.
        for (int i = 0; i < 3; i++)
        {
            completed += DataHandler.Instance.data.chapters[DataHandler.Instance.selectedChapterIndex].completeLevels[i];
        }

        if (completed == 3)
        {
            // The next chapter wraps around: with 4 chapters, index 3 gives (3+1)%4 = 0. If that
            // chapter is already unlocked, the method returns before the Save and Load below.
            if (DataHandler.Instance.data.chapters[(DataHandler.Instance.selectedChapterIndex + 1) % DataHandler.Instance.data.chapters.Length].unlocked)
            {
                //already Unlocked, no need to unlock again and show reward
                return;
            }

            DataHandler.Instance.data.chapters[(DataHandler.Instance.selectedChapterIndex + 1) % DataHandler.Instance.data.chapters.Length].unlocked = true;
            // The car to unlock uses the same wrapped chapter index into carData.
            DataHandler.Instance.data.carData[(DataHandler.Instance.selectedChapterIndex + 1) % DataHandler.Instance.data.chapters.Length].unlocked = true;

            GameReward reward = new GameReward("CarReward", "New Car Unlocked");
            RuntimeData.Instance.rewardQueue.Enqueue(reward);

            GameReward reward1 = new GameReward("ChapterReward", "New Chapter Unlocked");
            RuntimeData.Instance.rewardQueue.Enqueue(reward1);

        }

        // The progress is saved and then loaded back.
        DataHandler.Instance.Save();
        DataHandler.Instance.Load();
    }


    public void GivePosition()
    {
        // Cars are sorted by distance, farthest first, into a new list. Equal distances keep their
        // earlier order because LINQ ordering is stable.
        cars = cars.OrderByDescending(d => d.myTotalDistance).ToList();
    }

    void UnlockNewCar()
    {
        DataHandler.Instance.data.carData[(DataHandler.Instance.selectedChapterIndex + 1) % DataHandler.Instance.data.chapters.Length].unlocked = true;
    }
    public virtual void CountDown()
    {



        StartCoroutine(CountRoutine());
    }

    IEnumerator CountRoutine()
    {
        // The cars stay disabled for a fixed 16 seconds after CountDown is called.
        yield return new WaitForSeconds(16);
        for (int i = 0; i < cars.Count; i++)
            cars[i].EnableCar();


        gameStart = true;
        // Alpha rises by 0.1 each frame, so it takes about ten frames from 0. The loop stops only
        // when alpha equals 1 exactly.
        while (PlayerCanvas.Instance.gameUICanvasGroup.alpha != 1)
        {
            PlayerCanvas.Instance.gameUICanvasGroup.alpha += 0.1f;
            yield return null;
        }
    }

    void CheckForDestroyedCars()
    {
        for (int i = 0; i < enemyCars.Count; i++)
            if (enemyCars[i].destroyed)
                enemyCars[i].ResetCar();
    }

    public void PuaseGame()
    {
        // Pausing slows time to 0.01 rather than stopping it. The physics step is scaled with it,
        // e.g. 0.01 × 0.02 = 0.0002 seconds, so physics runs the same number of steps per game
        // second.
        pause = !pause;
        if (pause == true)
            Time.timeScale = 0.01f;
        else
            Time.timeScale = 1;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
    }

    public bool IsActiveGame()
    {
        return false;
    }

    public void ChangeVirtualCameraState(int index)
    {
        // The Priority of the state-driven camera is set straight to the given index.
        virtualCamera.Priority = index;
    }

    /// <summary>
    /// Meant to be called every frame. Each time perfectTimer passes 20 seconds it shows "Perfect
    /// Run" and restarts from zero. Other code must reset perfectTimer to break the run.
    /// </summary>
    protected void HandlePerfectRun()
    {
        perfectTimer += Time.deltaTime;

        if (perfectTimer > 20)
        {

            NotificationManager.Instance.SmallNotifNormal("Perfect Run");
            perfectTimer = 0;
        }


        // "Position Holder" needs the player to stay at cars[0] for more than 10 seconds in a row,
        // and any frame in another place restarts the count. It depends on GivePosition having
        // sorted cars.
        if (cars[0].CarType == Car.type.player)
        {
            postisionTimer += Time.deltaTime;
            if (postisionTimer > 10)
            {
                NotificationManager.Instance.SmallNotifNormal("Position Holder");
                postisionTimer = 0;
            }
        }
        else
        {
            postisionTimer = 0;
        }
    }
}


/// <summary>
/// Holds the player's scores for the current race. It is created on first access and kept for later
/// scenes, and GameManager.Start zeroes it at the start of each race.
/// </summary>
public class PlayerRunTimeData
{
    public int pos, levelScore, posScore, total;
    public int takeDowns;

    private static PlayerRunTimeData _insntace;

    public PlayerRunTimeData()
    {

    }
    public static PlayerRunTimeData Instance
    {
        get
        {
            if (_insntace == null)
            {
                _insntace = new PlayerRunTimeData();
            }
            if (_insntace == null)
                Debug.LogError("There is no playerdata instance in the scene");
            return _insntace;
        }
    }
}
