/*
 * Opens a fixed web page in the system browser when OnClickLogo runs.
 */
using UnityEngine;

public class Url_Logo : MonoBehaviour
{
    public void OnClickLogo()
    {
        Application.OpenURL("http://logo-link.example/");
    }
}
