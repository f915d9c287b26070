/*
 * Drives a free-play setup menu where left and right buttons cycle indices for track, race type,
 * traffic and laps, and each Change method writes the chosen entry to its label. StartLevel copies
 * the current choices into the last entry of RuntimeData's level list and marks that entry
 * selected in DataHandler. It then starts a coroutine that shows the main menu's loading panel and
 * loads the chosen track scene asynchronously while filling the slider.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FreeMode : MonoBehaviour
{

    public Text trackText, typeText, trafficText, lapsText;
    public Slider loadingSlider;
    /// <summary>
    /// tracksNames entries are also loaded as scene names and must line up with trackSprites;
    /// racetypeNames order must match RuntimeData's allManagerPrefabs.
    /// </summary>
    public string[] tracksNames, racetypeNames, Traffic;

    int currentTrack;
    int currentRaceType;
    int currentTraffic;
    int currentLaps = 1;
    public GameObject laps;
    public Image trackImage;
    public Sprite[] trackSprites;

    AsyncOperation async;
    void Start()
    {


        ChangeTrack();
        ChangeRaceType();
        ChangeLaps();
        ChangeTraffic();
    }

    public void LeftTracks()
    {
        currentTrack -= 1;
        // Wraps below zero to the last entry: with three tracks, Left from 0 gives 2, and Right
        // from 2 gives (2+1)%3 = 0.
        if (currentTrack < 0)
            currentTrack = tracksNames.Length - 1;

        ChangeTrack();
    }
    public void RightTracks()
    {
        currentTrack = (currentTrack + 1) % tracksNames.Length;
        ChangeTrack();
    }

    void ChangeTrack()
    {
        trackText.text = tracksNames[currentTrack];
        trackImage.sprite= trackSprites[currentTrack];
    }

    public void LeftRaceType()
    {
        currentRaceType -= 1;
        if (currentRaceType < 0)
            currentRaceType = racetypeNames.Length - 1;

        ChangeRaceType();
    }
    public void RightRaceType()
    {
        currentRaceType = (currentRaceType + 1) % racetypeNames.Length;
        ChangeRaceType();
    }

    void ChangeRaceType()
    {
        // The laps selector is hidden only for the race type named exactly "Drift"; StartLevel
        // still copies the lap value.
        laps.SetActive(racetypeNames[currentRaceType] != "Drift");
        typeText.text = racetypeNames[currentRaceType];
    }

    public void LeftTraffic()
    {
        currentTraffic -= 1;
        if (currentTraffic < 0)
            currentTraffic = Traffic.Length - 1;

        ChangeTraffic();
    }
    public void RightTraffic()
    {
        currentTraffic = (currentTraffic + 1) % Traffic.Length;
        ChangeTraffic();
    }

    void ChangeTraffic()
    {
        trafficText.text = Traffic[currentTraffic];
    }

    public void LeftLaps()
    {
        currentLaps -= 1;
        // Laps wrap at the fixed bounds 1 and 4 rather than at an array length.
        if (currentLaps < 1)
            currentLaps = 4;

        ChangeLaps();
    }
    public void RightLaps()
    {
        currentLaps += 1;
        if (currentLaps > 4)
           currentLaps = 1;
        ChangeLaps();
    }

    void ChangeLaps()
    {
        lapsText.text = "Laps " + currentLaps;
    }


    public void StartLevel()
    {
        // Free mode reuses the last level slot and overwrites what it held. Traffic is on only
        // when the second Traffic entry is chosen.
        DataHandler.Instance.selectedLevelIndex = RuntimeData.Instance.levels.Length - 1;
        RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].hasTraffic = currentTraffic == 1;
        RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].sceneName = tracksNames[currentTrack];
        RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].managerPrefab = RuntimeData.Instance.allManagerPrefabs[currentRaceType];
        RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].laps = currentLaps;
        // Both targets scale with laps: three laps give 3*60+40 = 220 for levelTime and 500*3 =
        // 1500 for driftAmount.
        RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].levelTime = (currentLaps * 60)+40;
        RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].driftAmount = 500*currentLaps;
        StopAllCoroutines();
        StartCoroutine(ChangeLoadLevel());

    }

    IEnumerator ChangeLoadLevel()
    {

        // Four seconds pass before the loading panel appears and one more before loading starts;
        // the slider then follows progress once per frame.
        yield return new WaitForSeconds(4);
        MainMenu.Instance.loading.SetActive(true);
        yield return new WaitForSeconds(1);
        async = SceneManager.LoadSceneAsync(RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex].sceneName);
        while (!async.isDone)
        {

            loadingSlider.value = async.progress;
            yield return null;
        }

    }
}
