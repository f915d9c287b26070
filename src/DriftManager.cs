/*
 * Runs a timed drift challenge on top of GameManager. While the race is running, each frame adds
 * 20 units per second to the drift total when the player's car is drifting, and takes frame time
 * off the clock. Collisions reported by VehicleVFX take five seconds off and flash the timer red.
 * Reaching the level's drift target ends the race as a win, and the clock dropping below zero ends
 * it as a failure. Both endings disable the cars, show results with the level's reward and give
 * the player's car to a ShipAI driver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DriftManager : GameManager
{
    public float targetDrifAmount;
    [SerializeField]
    private float currentDriftAmount;

    /// <summary>
    /// Instance searches the scene only while this is null, so the first DriftManager found is
    /// reused after that.
    /// </summary>
    private static DriftManager _instance;

    public static DriftManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DriftManager>();
            }
            return _instance;
        }
    }
    public float timeFoRace = 1000f;
    private void OnEnable()
    {
        VehicleVFX.OnCollided += OnCollided;
    }
  

    private void OnDisable()
    {
        VehicleVFX.OnCollided -= OnCollided;
    }
    /// <summary>
    /// Five seconds are taken off the remaining time. ResetTimeColor turns the timer white again
    /// 0.2 seconds after each hit.
    /// </summary>
    private void OnCollided()
    {
        timeFoRace -= 5;
        NotificationManager.Instance.SmallNotifNormal("-5sec");
        PlayerCanvas.Instance.timerText.color = Color.red;
        StartCoroutine(ResetTimeColor());
    }
    IEnumerator ResetTimeColor()
    {
        yield return new WaitForSeconds(0.2f);
        PlayerCanvas.Instance.timerText.color = Color.white;
    }
    // Start is called before the first frame update
    public override void Start()
    {
        CountDown();

        base.Start();

        // The level's time replaces the 1000 default only after base.Start has run. The drift
        // target is read from the same level entry.
        timeFoRace = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].levelTime;

        targetDrifAmount = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].driftAmount;
    }

    public override void CountDown()
    {
        base.CountDown();
    }

    // Update is called once per frame
    void Update()
    {

        // Nothing below runs before gameStart is set or after gameover is set, so drift and time
        // stop adding up as soon as either ending fires.
        if (gameover || !gameStart)
            return;

        base.Update();
        if (playerCar.movement.drifting)
        {

            // For example, at 60 frames per second one second of drifting adds 60 × (1/60) × 20 =
            // 20 units.
            currentDriftAmount += Time.deltaTime * 20;
        }
        HandleTime();
        GetDriftUpdate();
        PlayerCanvas.Instance.ShowDistancePrecentage(targetDrifAmount, currentDriftAmount);
       
        // HandleTime runs first and may already have set gameover this frame. If time runs out and
        // the target is reached in the same frame, it counts only as a failure.
        if (!gameover && currentDriftAmount >= targetDrifAmount )
        {
            EndRace();
            PlayerCanvas.Instance.Analytics("Level Complete" + DataHandler.Instance.selectedLevelIndex);
        }

    }
    void HandleTime()
    {

        timeFoRace -= Time.deltaTime;

        PlayerCanvas.Instance.DisplayTimeLeft(timeFoRace);
        // This is the failure ending. The level's failed reward is used, and no pos value is set
        // here before the results are shown.
        if (timeFoRace < 0)
        {
            base.EndRace();
            gameover = true;
            for (int i = 0; i < cars.Count; i++)
            {
                cars[i].DisableCar();

            }
            PlayerCanvas.Instance.Analytics("Level Failed" + DataHandler.Instance.selectedLevelIndex);
            PlayerRunTimeData.Instance.levelScore = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].levelFailedReward;
            PlayerCanvas.Instance.ShowEndRaceDetail(timeTillStart, playerPosition, PlayerRunTimeData.Instance.levelScore,
               PlayerRunTimeData.Instance.takeDowns, PlayerRunTimeData.Instance.pos);

            // The player's car is enabled again under AI control so it keeps driving behind the
            // results screen. The AI starts two waypoints past the car's current one.
            ShipAI ai = playerCar.gameObject.AddComponent<ShipAI>();
            ai.wayPointGroup = wayPointGroup;
            ai.currentWaypoint = playerCar.currentWayPoint + 2;
            playerCar.movement.playerInput.EnableAI();
            playerCar.EnableCar();
           
        }


    }
    void EndRace()
    {
        base.EndRace();
        for (int i = 0; i < cars.Count; i++)
        {
            cars[i].DisableCar();

        }
        Debug.Log("Position is " + playerPosition);
        gameover = true;
       
        // A drift win always sets pos to 50, and that value goes into the results display below.
        PlayerRunTimeData.Instance.pos = 50;
        UpdateLevel();
        PlayerRunTimeData.Instance.levelScore = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].levelReward;
        PlayerCanvas.Instance.ShowEndRaceDetail(timeTillStart, playerPosition, PlayerRunTimeData.Instance.levelScore,
           PlayerRunTimeData.Instance.takeDowns,PlayerRunTimeData.Instance.pos);

        ShipAI ai = playerCar.gameObject.AddComponent<ShipAI>();
        ai.wayPointGroup = wayPointGroup;
        ai.currentWaypoint = playerCar.currentWayPoint + 2;
        playerCar.movement.playerInput.EnableAI();
        playerCar.EnableCar();
      
    }


    public void GetDriftUpdate()
    {
        // Only the displayed value is rounded. The stored total keeps its fraction.
        PlayerCanvas.Instance.ShowDriftAmountObjective(Mathf.Round(currentDriftAmount), targetDrifAmount);
    }
    /// <summary>
    /// The position is one more than the index of the first player car in cars. If there is no
    /// player car, playerPosition keeps its previous value.
    /// </summary>
    public void GivePlayerPosition()
    {
        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i].CarType == Car.type.player)
            {
                playerPosition = i + 1;
                break;
            }
        }

        PlayerCanvas.Instance.DisplayPlayerPosition(playerPosition, cars.Count, playerCar.currentLap, lapsCount);
    }
}
