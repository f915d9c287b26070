using UnityEngine;

/// <summary>
/// The start grid of a track. The player starts at the last point, opponents from point 1 on.
/// </summary>
public class StartPoints : MonoBehaviour
{
    public Transform[] points;
}
