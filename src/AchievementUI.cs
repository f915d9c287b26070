/*
 * Builds the achievement list on screen: ShowAchievments adds one prefab entry per stored
 * achievement under the container, and DestroyAllChild clears it. ShowAchievments never clears old
 * entries itself, so calling DestroyAllChild first avoids duplicates.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementUI : MonoBehaviour
{
    public GameObject achievmentPrefab;
    public Transform achievementCaontainer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

   public void DestroyAllChild()
    {
        foreach (Transform prefabTransform in achievementCaontainer.transform)
        {
            Destroy(prefabTransform.gameObject); 
        }
    }
    public void ShowAchievments()
    {
        for (int i = 0; i < DataHandler.Instance.data.achievements.Length; i++)
        {
            var achi = Instantiate(achievmentPrefab , achievementCaontainer);
            achi.transform.localPosition = Vector3.zero;
            achi.transform.localScale = Vector3.one;

            var achiGFX = achi.GetComponent<AchievementUiPrefab>(); 
             
            achiGFX.name.text = DataHandler.Instance.data.achievements[i].name;
            achiGFX.description.text = DataHandler.Instance.data.achievements[i].description;
            // Shows progress as a fraction, such as "2/5"; the field named currentAmount receives
            // the reward value instead.
            achiGFX.percentage.text = DataHandler.Instance.data.achievements[i].currentAmount + "/" + DataHandler.Instance.data.achievements[i].scoreAmount;
            achiGFX.currentAmount.text = DataHandler.Instance.data.achievements[i].rewardValue.ToString();  

            if(DataHandler.Instance.data.achievements[i].completed == true)
            {
                Color prefabColor = achiGFX.bgIamge.color;
                // Completed entries are dimmed by halving the background alpha, for example from 1
                // to 0.5.
                prefabColor.a /= 2.0f;
                achiGFX.bgIamge.color = prefabColor;

            }
        }  
    }
}
