/*
 * Runs a lap race in which the car ranked last is knocked out each time the player clears a lap.
 * While the race is running, each frame cars is sorted by total distance, the player's place is
 * shown, and the race ends once the player's lap count reaches the level's laps. Start spawns the
 * enemy cars before base.Start. EndRace disables every car and pays the level reward with pos 50
 * for first place, otherwise the failed reward with pos 10.
 */
using System.Linq;
using UnityEngine;

public class KnockoutManager : GameManager
{
    public float knockOutTime;
    /// <summary>
    /// The field is typed as RaceManager, and Instance caches the first RaceManager found in the
    /// scene.
    /// </summary>
    private static RaceManager _instance;

    public static RaceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RaceManager>();
            }
            return _instance;
        }
    }
    private void OnEnable()
    {
        Car.OnLapCleared += OnLapCleared;
    }
    private void OnDisable()
    {
        Car.OnLapCleared -= OnLapCleared;
    }
    // Start is called before the first frame update
    public override void Start()
    {
        CountDown();
        StartEnemyCars();
        base.Start();
        // The lap count is read after base.Start and passed to the player car as maxLaps.
        lapsCount = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].laps;
        playerCar.maxLaps = lapsCount;
    }

    public override void CountDown()
    {
        base.CountDown();
    }

    // Update is called once per frame
    void Update()
    {

        if (gameover || !gameStart)
            return;

        base.Update();
        GivePosition();
        GivePlayerPosition();
        if (playerCar.currentLap >= lapsCount)
        {
            EndRace();
        }

    }
    void HandleKnockOutTime()
    {

            // The value can go below zero and is displayed as it is.
            knockOutTime -= Time.deltaTime;

        PlayerCanvas.Instance.DisplayTimeLeft(knockOutTime);

       
    }
    void StartEnemyCars()
    {
        // The loop starts at 1, so enemyCount - 1 enemies are spawned and start point 0 is left
        // free. For example, enemyCount 4 puts prefabs 0, 1 and 2 at start points 1, 2 and 3.
        for (int i = 1; i < RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].enemyCount; i++)
        {
            GameObject car = Instantiate(RuntimeData.Instance.enemyCars[i - 1], startPoints.points[i].position, startPoints.points[i].rotation);
            ShipAI ai = car.GetComponent<ShipAI>();
            ai.wayPointGroup = wayPointGroup;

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
        // Only first place counts as a completed level and moves UpdateLevel forward.
        if (playerPosition ==1)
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
        PlayerCanvas.Instance.endLevelPanel.SetActive(true);
        PlayerCanvas.Instance.ShowEndRaceDetail(timeTillStart, playerPosition, PlayerRunTimeData.Instance.levelScore,
           PlayerRunTimeData.Instance.takeDowns, PlayerRunTimeData.Instance.pos);
    }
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
    public void GivePosition()
    {

        // The highest distance comes first, so index 0 is the leader and the last index is the car
        // knocked out in OnLapCleared.
        cars = cars.OrderByDescending(car => car.myTotalDistance).ToList();
    }
    private void OnLapCleared(Car car)
    {
        if (car.CarType == Car.type.player)
        {
            // This relies on the order from the latest GivePosition. Removing the last car shrinks
            // cars for all later rankings and position displays.
            Car otherCar = cars[cars.Count - 1];
            otherCar.DisableCar();
            cars.RemoveAt(cars.Count - 1);
            // If the player was ranked last, the player is the car knocked out, and the race ends
            // as a failure.
            if (otherCar.CarType == Car.type.player)
            {
                EndRace();
                PlayerCanvas.Instance.Analytics("Level Failed" + DataHandler.Instance.selectedLevelIndex);
            }
            else
            {
                // When the player has just cleared the final lap while leading, the race ends
                // here. Update also ends it once currentLap reaches lapsCount.
                if (car.currentLap == lapsCount)
                {
                    if (cars[0].CarType == Car.type.player)
                    {
                        EndRace();
                    }
                }
            }

        }
    }
}
