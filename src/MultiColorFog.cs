/*
 * Runs each camera image through the material, giving it the 0 to 0.1 intensity value first.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MultiColorFog:MonoBehaviour
{
    [Range(0.0f,0.1f)]
    public float intensity;
   public Material material;

    void OnRenderImage(RenderTexture src,RenderTexture dest)
    {
        // Set before the blit so this frame uses the current slider value.
        material.SetFloat("_Intensity",intensity);
        Graphics.Blit(src,dest,material);
    }
}
