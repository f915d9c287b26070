using UnityEngine;

/// <summary>
/// Camera image effect: its material draws the camera image with the given intensity.
/// </summary>
public class ChromaticAbriation : MonoBehaviour
{
    public float intensity;
    public Material material;

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        material.SetFloat("_Intensity", intensity);
        Graphics.Blit(src, dest, material);
    }
}
