// Stand-in for the game's outside plugins: Google Analytics (prints the screen), the ad wrapper (prints, grants nothing), DrawArrow (draws nothing).
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake() { instance = this; }

    public void LogScreen(string title) { Debug.Log("Analytics screen: " + title); }
}

public static class AddsCalling
{
    public static void Play() { Debug.Log("Ad would show here"); }
}

public static class DrawArrow
{
    public static void ForDebug(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f) { }
}
