using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu scene's shared panels and buttons: loading, the purchase confirmation and the
/// insufficient-balance notice.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public GameObject loading;
    public GameObject confirmationPanel;
    public GameObject insuffecientPanel;
    public Text confirmationText;
    public Button okBtn;
    public Button stickerBuy;
    public Button carUpgradeBtn;

    private static MainMenu _instance;

    public static MainMenu Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MainMenu>();
            }
            if (_instance == null)
            {
                Debug.LogError("There is no main menu in the scene");
            }
            return _instance;
        }
    }

    /// <summary>
    /// The question shown in the confirmation panel.
    /// </summary>
    public string confirmationString
    {
        get { return confirmationText.text; }
        set { confirmationText.text = value; }
    }
}
