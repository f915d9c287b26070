/*
 * Tracks achievement progress stored in DataHandler.Instance.data and writes the whole data object
 * through SaveLoadManager after changes. Entries are matched by name. On Start, every unfinished
 * single-go achievement is reset to zero, and key presses feed test achievements.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    private static AchievementManager _insntace;

    /// <summary>
    /// Finds the manager in the scene on first use and caches it; if none exists it logs an error
    /// and returns null, and the next access searches again.
    /// </summary>
    public static AchievementManager Instance
    { 
        get
        {
            if(_insntace == null)
            {
                _insntace = FindObjectOfType<AchievementManager>();
            }
            if(_insntace == null)
            {
                Debug.LogError("There Is no Achievement Manager In The Scene");
            }
            return _insntace; 
        } 
    }

    public void IncreamentAchievement(string name, int increamentAmount) {

        for (int i = 0; i < DataHandler.Instance.data.achievements.Length; i++)
        {
            if (DataHandler.Instance.data.achievements[i].name == name)
            {
                // A completed match returns at once, so the method ends without saving; otherwise
                // every entry with the name is updated.
                if (DataHandler.Instance.data.achievements[i].completed)
                {
                    return;
                }

                DataHandler.Instance.data.achievements[i].currentAmount += increamentAmount;
                // Example: scoreAmount 3 and currentAmount 2, plus an increment of 1, gives 3,
                // which marks the achievement completed.
                if(DataHandler.Instance.data.achievements[i].currentAmount >= DataHandler.Instance.data.achievements[i].scoreAmount)
                {
                    DataHandler.Instance.data.achievements[i].completed = true;
                }
            }
        }

        // Saves even when no achievement had the given name.
        SaveLoadManager.SaveDate(DataHandler.Instance.data);
    }

    public void ChangeAchievementValue(string name, int Amount)
    {
         
        for (int i = 0; i < DataHandler.Instance.data.achievements.Length; i++)
        {
            if (DataHandler.Instance.data.achievements[i].name == name)
            {
                if (DataHandler.Instance.data.achievements[i].completed)
                {
                    return;
                }

                // Overwrites progress instead of adding, and never sets completed, even when the
                // new value reaches scoreAmount.
                DataHandler.Instance.data.achievements[i].currentAmount = Amount;
            }
        }
        SaveLoadManager.SaveDate(DataHandler.Instance.data);
    }

    // Start is called before the first frame update
    void Start()
    {
        SetupAchievements();
    }

    public void SetupAchievements()
    {
        //Save stuff yhat does things in "One Go"
        for (int i = 0; i < DataHandler.Instance.data.achievements.Length; i++)
        { 
            // Zeroing single-go entries means their target must be met within one session;
            // completed ones are kept, and each reset call saves separately.
            if (DataHandler.Instance.data.achievements[i].doItInSingleGo)
            {
                ChangeAchievementValue(DataHandler.Instance.data.achievements[i].name, 0);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A) )
        {
            IncreamentAchievement("Press A", 1);
        } 
        if(Input.GetKeyDown(KeyCode.L))
        {
            IncreamentAchievement("Press L", 1);
        } 
        if(Input.GetKeyDown(KeyCode.G))
        {
            IncreamentAchievement("Press G in singleGo", 1);
        } 
    }
}
