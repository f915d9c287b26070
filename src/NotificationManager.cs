using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Race-scene notices on the HUD: a small line and a main banner.
/// </summary>
public class NotificationManager : MonoBehaviour
{
    public Text smallNotification;
    public Text mainNotification;

    private static NotificationManager _instance;

    public static NotificationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<NotificationManager>();
            }
            if (_instance == null)
            {
                Debug.LogError("There is no notification manager in the scene");
            }
            return _instance;
        }
    }

    public void SmallNotifNormal(string text)
    {
        smallNotification.text = text;
    }

    /// <summary>
    /// Shows the text like SmallNotifNormal while show is true.
    /// </summary>
    public void SmallNotifNormalScaleable(string text, bool show)
    {
        if (show)
        {
            SmallNotifNormal(text);
        }
    }

    public void ShowMainNotification(string text)
    {
        mainNotification.text = text;
    }
}
