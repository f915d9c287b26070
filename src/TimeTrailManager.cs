/*
 * Runs a time-trial race on top of GameManager. A clock loaded from the selected level counts down
 * each frame, and collisions reported by VehicleVFX remove two seconds, at most once per second.
 * Player position, lap and distance percentage are pushed to PlayerCanvas every frame. The race
 * ends either when the clock drops below one second, showing the failure panel, or when the player
 * reaches the lap count, which sets rewards by finishing place. Both paths set gameover so Update
 * stops; on a finish the player's car is handed to a ShipAI that follows the waypoint group.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using UnityEngine.UI;

public class TimeTrailManager : GameManager {

    private static TimeTrailManager _instance;

    public float timeFoRace = 1000;

    public static TimeTrailManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TimeTrailManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Seconds since the last penalty; it only advances inside HandleTime, so it starts at 0 and a
    /// collision in the first second of racing costs nothing.
    /// </summary>
    float collisionTimer;

    private void OnEnable()
    {
        // Pairing this with the removal in OnDisable keeps the static event from calling into a
        // disabled manager.
        VehicleVFX.OnCollided += OnCollided;
    }

    private void OnDisable()
    {
        VehicleVFX.OnCollided -= OnCollided;
    }

    void OnCollided()
    {
        // Example: a hit 0.4 s after the last penalty is ignored; one at 1.2 s costs two seconds
        // and restarts the timer.
        if (collisionTimer < 1)
        {
            return;
        }

        timeFoRace -= 2;
        collisionTimer = 0;
        NotificationManager.Instance.SmallNotifNormal("-2sec");
        PlayerCanvas.Instance.timerText.color = Color.red;
        StartCoroutine(ResetTimeColor());
    }

    IEnumerator ResetTimeColor()
    {
        yield return new WaitForSeconds(0.2f);
        PlayerCanvas.Instance.timerText.color = Color.white;
    }

    public override void Start()
    {
        CountDown();
        base.Start();
        // Replaces the inspector default of timeFoRace with the selected level's time, and the lap
        // count with its laps.
        timeFoRace = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].levelTime;
        lapsCount = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].laps;
        playerCar.maxLaps = lapsCount;
    }

    public override void CountDown()
    {
        base.CountDown();
    }

    void Update()
    {
        // Before the start and once gameover is set, neither base.Update nor the end checks run,
        // so the clock waits for the cars and the end blocks below run only once.
        if (gameover || !gameStart)
            return;

        base.Update();
        HandleTime();

        GivePlayerPosition();

        // The total distance is the per-lap maxDistance times the number of laps.
        PlayerCanvas.Instance.ShowDistancePrecentage(playerCar.maxDistance * playerCar.maxLaps, playerCar.myTotalDistance);
        if (playerCar.currentLap >= lapsCount)
        {
            EndRace();
        }
    }

   

    void HandleTime()  ///gameover
    {
        // The clock is cut before it is shown, so the last value displayed before failure reads
        // "0:0".
        timeFoRace -= Time.deltaTime;
        collisionTimer += Time.deltaTime;
        PlayerCanvas.Instance.DisplayTimeLeft(timeFoRace);

        // Setting gameover here stops Update on later frames, so this block runs once.
        if (timeFoRace < 1)
        {
            gameover = true;

            for (int i = 0; i < cars.Count; i++)
            {
                cars[i].DisableCar();
            }

            PlayerCanvas.Instance.endLevelPanel.GetComponent<Animator>().Play("FadeOut");
            PlayerCanvas.Instance.endLevelPanel.GetComponent<CanvasGroup>().interactable = true;
            PlayerCanvas.Instance.endLevelPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
            // On failure, the current PlayerRunTimeData values are displayed and credited as they
            // stand.
            PlayerCanvas.Instance.ShowEndRaceDetail(timeTillStart, playerPosition,PlayerRunTimeData.Instance.levelScore, PlayerRunTimeData.Instance.takeDowns, PlayerRunTimeData.Instance.pos);
            PlayerCanvas.Instance.Analytics("Level Failed" + DataHandler.Instance.selectedLevelIndex);
        }
    }

    public override void EndRace()
    {
        base.EndRace();
        for (int i = 0; i < cars.Count; i++)
        {
            cars[i].DisableCar();
        }

        Debug.Log("Position is " + playerPosition);
        gameover = true;

        // A win gives a position reward of 50 plus levelReward and calls UpdateLevel; any other
        // place gives 10 plus levelFailedReward.
        if (playerPosition == 1)
        {
            PlayerRunTimeData.Instance.pos = 50;
            UpdateLevel();
            PlayerRunTimeData.Instance.levelScore = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].levelReward;
            PlayerCanvas.Instance.Analytics("Level Complete" + DataHandler.Instance.selectedLevelIndex);
        }
        else
        {
            PlayerRunTimeData.Instance.pos = 10;
            PlayerRunTimeData.Instance.levelScore = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].levelFailedReward;
        }

        PlayerCanvas.Instance.ShowEndRaceDetail(timeTillStart, playerPosition, PlayerRunTimeData.Instance.levelScore, PlayerRunTimeData.Instance.takeDowns, PlayerRunTimeData.Instance.pos);

        // After the results show, the player's car is re-enabled under AI control so it keeps
        // driving along the waypoints behind the panel.
        ShipAI shipAI = playerCar.gameObject.AddComponent<ShipAI>();
        shipAI.wayPointGroup = wayPointGroup;
        playerCar.movement.playerInput.EnableAI();
        playerCar.EnableCar();

    }
    void TimeTrailFail()
    {
        base.EndRace();

        gameover = true;

        for (int i = 0; i < cars.Count; i++)
        {
            cars[i].DisableCar();
        }

        PlayerRunTimeData.Instance.pos = 10;
        PlayerRunTimeData.Instance.levelScore = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].levelReward;



        PlayerCanvas.Instance.ShowEndRaceDetail(timeTillStart, playerPosition, PlayerRunTimeData.Instance.levelScore, PlayerRunTimeData.Instance.takeDowns, PlayerRunTimeData.Instance.pos);

        ShipAI shipAI = playerCar.gameObject.AddComponent<ShipAI>();
        shipAI.wayPointGroup = wayPointGroup;
        playerCar.movement.playerInput.EnableAI();
        playerCar.EnableCar();
    }

    public void GivePlayerPosition()
    {
        // The rank is the index of the first player car in cars plus one, so the list order sets
        // the position; with no player car, playerPosition keeps its old value.
        for (int i = 0; i < cars.Count; i++)
        {
           
            if (cars[i].CarType == Car.type.player)
            {
                playerPosition = i + 1;
                break;
            }
        }
        PlayerCanvas.Instance.DisplayPlayerLaps(playerCar.currentLap, lapsCount);
    }
}
