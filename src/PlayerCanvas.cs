/*
 * Drives the race HUD and the end-of-race screens as a scene singleton. Game managers push lap,
 * position, timer, boost, distance and drift values into its UI fields each frame. At the finish
 * they call ShowEndRaceDetail, which both fills the results panel and credits the reward to the
 * saved balance. On Start it initializes gameplay in DataHandler before invoking OnSceneStart, so
 * listeners see initialized data. Scene changes run through a coroutine that waits, shows the
 * loading object and then loads asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;

public class PlayerCanvas : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by Instance; FindObjectOfType runs only while this is null, so once the object
    /// is destroyed the next access searches the scene again.
    /// </summary>
    private static PlayerCanvas _instance;
    public UnityEvent OnSceneStart;
    public UnityEvent OnSceneChanged;
    public Text playerPositionTxt, playerLapTxt;
    public Text timerText, timeTillStart, disPercentage, takeDownText;
    public CanvasGroup gameUICanvasGroup;
    public Slider boostSlider;
    public GameObject wrongWay, drifObject;
    public GameObject endLevelPanel, DetailPanel, loading;
    public Text positionText, timeText, levelRewardText, positionReward, totalText;

    public Transform leaderboardContainer;

    Text hudDriftText;
    AsyncOperation async;

    public static PlayerCanvas Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerCanvas>();
            }

            return _instance;
        }
    }
    void Awake()
    {
        // ShowDrift writes through this cached reference, so drifObject needs a Text child before
        // any drift update arrives.
        hudDriftText = drifObject.GetComponentInChildren<Text>();
    }
    void Start()
    {
        DataHandler.Instance.InitializeGameplay();
        OnSceneStart.Invoke();
    }
    public void DisplayPlayerPosition(int pos, int maxCars, int laps, int maxLaps)
    {
        playerLapTxt.text = "Laps " + laps + "/" + maxLaps;
        playerPositionTxt.text = "POS\t\t" + pos + "/" + maxCars;
    }
    public void DisplayPlayerLaps(int laps, int maxLaps)
    {
        playerLapTxt.text = "Laps " + laps + "/" + maxLaps;
    }
    public void DisplayTimeLeft(float time)
    {
        // Example: 125.7 seconds gives minutes 2 and seconds 5, displayed as "2:5".
        int minutes = Mathf.FloorToInt(time / 60F);
        int seconds = Mathf.FloorToInt(time % 60F);

        timerText.text = minutes + ":" + seconds;
    }
    public void ShowTimeTillStart(float time)
    {
        int minutes = Mathf.FloorToInt(time / 60F);
        int seconds = Mathf.FloorToInt(time % 60F);
        // Tenths come from time * 10 modulo 10; for 3.47 that is 34.7 % 10 = 4.7, floored to 4, so
        // the text reads "0:3:4".
        int tenths = Mathf.FloorToInt(time * 10F % 10F);

        timeTillStart.text = minutes + ":" + seconds + ":" + tenths;
    }
    public void UpdateBoostSlider(float nosAmount, float maxNos)
    {
        boostSlider.maxValue = maxNos;
        boostSlider.value = nosAmount;
    }
    public void ShowDistancePrecentage(float maxVal, float currVal)
    {
        // Example: 750 of 3000 gives 25%; a maxVal of 0 makes the float division yield Infinity or
        // NaN rather than throw.
        float percentage = ((currVal / maxVal) * 100);
        disPercentage.text = (System.Math.Round(percentage) + "%");
    }
    public void ShowEndRaceDetail(float time, int pos, float levelScore, float takeDowns, float posScore)
    {
        int minutes = Mathf.FloorToInt(time / 60F);
        int seconds = Mathf.FloorToInt(time % 60F);

        timeText.text = minutes + ":" + seconds;
        positionText.text = pos.ToString();
        levelRewardText.text = levelScore.ToString();
        positionReward.text = posScore.ToString();
        takeDownText.text = takeDowns + "x 20";
        // Each takedown is worth 20; levelScore 100, posScore 50 and 3 takedowns total 210.
        totalText.text = (levelScore + posScore + (takeDowns * 20)).ToString();

        // Each float is truncated to int separately before adding, and the balance is saved at
        // once, so every call credits the reward again.
        DataHandler.Instance.data.balance += (int)levelScore + (int)posScore + (int)takeDowns * 20;
        DataHandler.Instance.Save();
    }
    public void ChangeScene(string sceneName)
    {
        StartCoroutine(ChangeLoadLevel(sceneName));
    }

    IEnumerator ChangeLoadLevel(string name)
    {
        // Two seconds pass before the loading object appears and three more before loading starts,
        // so a change takes at least five seconds.
        yield return new WaitForSeconds(2f);
        loading.SetActive(true);
        yield return new WaitForSeconds(3f);

        async = SceneManager.LoadSceneAsync(name);

        while (!async.isDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Adds one row per car in GameManager.cars order without clearing existing rows; the row's
    /// rank is its index plus one.
    /// </summary>
    public void ShowLeaderboard()
    {
        float leaderTime = 0;
        for (int i = 0; i < GameManager.Instance.cars.Count; i++)
        {
          GameObject item= Instantiate(RuntimeData.Instance.leaderboardPrefab, leaderboardContainer.transform);
            item.transform.localPosition = Vector3.zero;

            if (GameManager.Instance.cars[i].CarType == Car.type.player)
            {
                var image = item.GetComponent<Image>();
                image.color = Color.green;
            }

            // Needs at least five TextMeshPro children in the prefab, filled in order with rank,
            // rider, time, car name and terminal velocity.
            TextMeshProUGUI[] texts = item.GetComponentsInChildren<TextMeshProUGUI>();
            texts[0].text = (i + 1).ToString();
            texts[1].text = GameManager.Instance.cars[i].riderName;
            if (i == 0)
            {
                // Other rows add 9 * log2(rank) seconds to the leader's totalLapTime, for example
                // +9 for rank 2 and +18 for rank 4.
                leaderTime = GameManager.Instance.cars[i].totalLapTime;
            }
            // For the leader log2(1) is 0, so its row shows its own totalLapTime.
            texts[2].text = ConvertToTime((9 * (Mathf.Log(i + 1, 2)) + leaderTime));
            texts[3].text = GameManager.Instance.cars[i].carName;
            texts[4].text = GameManager.Instance.cars[i].movement.terminalVelocity.ToString();
        }
    }

    public void ShowDriftAmountObjective(float currentDrift, float maxDrift)
    {
        // The lap text field is reused for the drift objective.
        playerLapTxt.text = currentDrift + "/" + maxDrift;
    }

    public void ShowDrift(bool drifting,float currentDrift)
    {
        if (drifting)
        {
            hudDriftText.text = currentDrift.ToString();
        }
        else
        {
            hudDriftText.text = string.Empty;
        }
    }

    string ConvertToTime(float time)
    {
        int minutes = Mathf.FloorToInt(time / 60F);
        int seconds = Mathf.FloorToInt(time % 60F);

        return minutes + ":" + seconds;
    }

    public void Pause()
    {
        GameManager.Instance.PuaseGame();
    }

    public void AddCalling(string msg)
    {
        if (!DataHandler.Instance.data.removeAds)
        {
            // The ad plays only while removeAds is false; the screen is logged either way.
            AddsCalling.Play();
        }

        GoogleAnalyticsV4.instance.LogScreen(msg);
    }

    public void Analytics(string msg)
    {
        GoogleAnalyticsV4.instance.LogScreen(msg);
    }

    public void ReleaseMemory()
    {
        // Unloads assets nothing references any more, then forces a full garbage collection.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
