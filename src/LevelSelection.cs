/*
 * Runs a chapter and level picker built on a child HorizontalScrollSnap. The scroll starts on the
 * chapter stored in DataHandler. ChangeChapter writes the current page back and updates the lock
 * image, chapter sprite and reward text. SelectLevel records the chosen level and shows its name
 * and details, and StartLevel later loads that level's scene after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;

public class LevelSelection : MonoBehaviour {
    public GameObject lockImage;
    public CanvasGroup[] chapters;
    public Image chapterImage;
    public Sprite[] chapterSprites;
    public string[] chapterAddReward;
    public GameObject[] completedImages;

    LevelData selectedLeve;

    HorizontalScrollSnap scrollSnap;
    public Slider loadingSlider;
    public Text levelName, levelDetails,addRewardText;

    AsyncOperation async;

    void Awake()
    {
        // Fetched in Awake so that Start, which runs after every Awake, can set the starting page.
        scrollSnap = GetComponentInChildren<HorizontalScrollSnap>();
    }
    void Start () {
        scrollSnap.StartingScreen = DataHandler.Instance.selectedChapterIndex;
        
    }
	
	public void SelectLevel(int index)
    {
        DataHandler.Instance.selectedLevelIndex = index;
        selectedLeve = RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex];
        ShowLevelDetails(RuntimeData.Instance.levels[DataHandler.Instance.selectedLevelIndex]);
  }


    void ShowLevelDetails(LevelData level)
    {
        levelName.text = level.levelNames;
        levelDetails.text = level.levelDetails;
    }

    public void SelecChapterLevel(int chapterLevel)
    {
        DataHandler.Instance.selectedChapterLevel = chapterLevel;

    }
    public void StartLevel()
    {
        StopAllCoroutines();
        StartCoroutine(ChangeLoadLevel());
        
    }

    IEnumerator ChangeLoadLevel()
    {
        yield return new WaitForSeconds(4);
        MainMenu.Instance.loading.SetActive(true);
        yield return new WaitForSeconds(1);
        // Uses the level cached by SelectLevel, so SelectLevel must run before StartLevel.
        async = SceneManager.LoadSceneAsync(selectedLeve.sceneName);
        while (!async.isDone)
        {

            loadingSlider.value = async.progress;
            yield return null;
        }

    }


    public void ChangeChapter()
    {
        DataHandler.Instance.selectedChapterIndex = scrollSnap.CurrentPage;
        Debug.Log(DataHandler.Instance.selectedChapterIndex);
        // The page index also indexes chapterSprites and chapterAddReward, so all three stay
        // parallel.
        bool isUnlocked = DataHandler.Instance.data.chapters[DataHandler.Instance.selectedChapterIndex].unlocked;
        lockImage.SetActive(!isUnlocked);
        chapterImage.sprite= chapterSprites[DataHandler.Instance.selectedChapterIndex];
        addRewardText.text = chapterAddReward[DataHandler.Instance.selectedChapterIndex];
       
    }
    public void UnlockLevels()
    {
        // Every chapter card is disabled first and then re-enabled from the saved unlocked flags.
        // A levelsCompleted value of exactly 1 shows that level's completed image.
        for (int i = 0; i < chapters.Length; i++)
        {
            chapters[i].interactable=false;
        }
            for (int i = 0; i < DataHandler.Instance.data.chapters.Length; i++)
        {
            chapters[i].interactable = DataHandler.Instance.data.chapters[i].unlocked;
        }
        for (int i = 0; i < DataHandler.Instance.data.levelsCompleted.Length; i++)
        {
            completedImages[i].SetActive( (DataHandler.Instance.data.levelsCompleted[i] == 1));
        }
    }




}
