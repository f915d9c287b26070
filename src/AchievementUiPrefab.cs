/*
 * Holds the UI element references for one achievement entry shown by AchievementUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementUiPrefab : MonoBehaviour
{
    public Text name;
    public Text description;
    public Text currentAmount;
    public Text percentage;
    public Slider sliderValue;
    public Image bgIamge;
}
