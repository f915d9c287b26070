/*
 * Runs a lap race on top of GameManager. Start counts down, spawns AI opponents and reads the
 * level's lap count. Each frame while the race has started and isn't over, it reorders cars by
 * total distance, derives the player's place and ends the race once the player reaches the lap
 * count. EndRace stops every car and sets the reward and pos by whether the player finished first.
 * It then shows the results and hands the player's car to a ShipAI on the same waypoints.
 */
using UnityEngine;
using System.Linq;

public class RaceManager : GameManager
{
    

    private static RaceManager _instance;

    /// <summary>
    /// Found in the scene on first access and cached after that.
    /// </summary>
    public static RaceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<RaceManager>();
            }

            return _instance;
        }
    }

  

    public override void Start()
    {
        CountDown();
        StartEnemyCars();
        base.Start();
        // The level's lap count, as base.Start read it, also sets the player's maxLaps.
        lapsCount = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].laps;
        playerCar.maxLaps = lapsCount;
    }
   
    
    public override void CountDown()
    {
        base.CountDown();
    }
    void Update()
    {
        if (!gameover && gameStart)
        {
            base.Update();
            GivePosition();
            GivePlayerPosition();

            // Progress compares the player's total distance with one lap's maxDistance times the
            // lap count.
            PlayerCanvas.Instance.ShowDistancePrecentage(playerCar.maxDistance * playerCar.maxLaps, playerCar.myTotalDistance);
            if (playerCar.currentLap >= lapsCount)
            {
                EndRace();
            }
            HandlePerfectRun();
        }




       


    }


    void StartEnemyCars()
    {

        // Slot 0 is left for the player: an enemyCount of 4 spawns three cars, using enemyCars 0
        // to 2 and start points 1 to 3.
        for (int i = 1; i < RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].enemyCount; i++)
        {
            var carObject = Instantiate(RuntimeData.Instance.enemyCars[i - 1], startPoints.points[i].position, startPoints.points[i].rotation);
            ShipAI ai = carObject.GetComponent<ShipAI>();
            ai.wayPointGroup = wayPointGroup;
            VehicleMovement carMovement = carObject.GetComponent<VehicleMovement>();
            // Speed is the chapter's enemySpeedMultiplier plus a whole-number offset from -5 to 4,
            // because the int Range excludes its upper bound.
            carMovement.terminalVelocity = DataHandler.Instance.data.chapters[DataHandler.Instance.selectedChapterIndex].enemySpeedMultiplier + Random.Range(-5, 5);

        }


    }
    public override void EndRace()
    {
        base.EndRace();
        for (int i = 0; i < cars.Count; i++)
        {
            cars[i].DisableCar();
        }
        Debug.Log("Position is "+ playerPosition);
        gameover = true;
        if (playerPosition == 1)
        {
            PlayerRunTimeData.Instance.pos = 50;
            UpdateLevel();
            PlayerRunTimeData.Instance.levelScore = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].levelReward;
            PlayerCanvas.Instance.Analytics("Level Completed" + DataHandler.Instance.selectedLevelIndex);

        }
        else
        {
            PlayerRunTimeData.Instance.pos = 10;
            PlayerRunTimeData.Instance.levelScore = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].levelFailedReward;
            PlayerCanvas.Instance.Analytics("Level Failed" + DataHandler.Instance.selectedLevelIndex);
        }

        PlayerCanvas.Instance.ShowEndRaceDetail(timeTillStart, playerPosition, PlayerRunTimeData.Instance.levelScore, PlayerRunTimeData.Instance.takeDowns,PlayerRunTimeData.Instance.pos);
        // After the race, the player's car keeps driving under AI control along the same
        // waypoints.
        var playerAI = playerCar.gameObject.AddComponent<ShipAI>();
        playerAI.wayPointGroup = wayPointGroup;
        playerCar.movement.playerInput.EnableAI();
        playerCar.EnableCar();
    }
    public void GivePlayerPosition()
    {
        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i].CarType == Car.type.player)
            {
                playerPosition = i + 1; // position is index+1 because index start from 0 and position start from 1
                break;
            }
        }
        PlayerCanvas.Instance.DisplayPlayerPosition(playerPosition, cars.Count, playerCar.currentLap, lapsCount);
    }
    public void GivePosition()
    {
        // Sorting by distance, highest first, makes list order the standing that
        // GivePlayerPosition reads, so this must run before it each frame.
        cars = cars.OrderByDescending(car => car.myTotalDistance).ToList();
    }
}
