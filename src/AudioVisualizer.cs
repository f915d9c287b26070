/*
 * Drives a material's _DispAmount property from the spectrum of the attached AudioSource each
 * frame.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioVisualizer : MonoBehaviour
{
    public FFTWindow fFTWindow;

    private AudioSource audio;
    private Material audioMaterial;

    public float numberOfSmaples = 1024f;
    public float hightMultiplier = 2f;

    // Start is called before the first frame update
    void Start()
    {
        audio = GetComponent<AudioSource>();
        audioMaterial = GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        float[] samples = new float[1024];
        audio.GetSpectrumData(samples, 0, fFTWindow);

        // Only the first, lowest-frequency bin of channel 0 is used, scaled by hightMultiplier.
        float displacementAmount = samples[0] *hightMultiplier;

        float currentDisplacementAmount = audioMaterial.GetFloat("_DispAmount");


        // Eases toward the target instead of jumping; at 60 fps the blend factor is 5/60, about
        // 0.083 per frame.
        float newDispamount = Mathf.Lerp(currentDisplacementAmount,displacementAmount , 5f*   Time.deltaTime); 
 
        audioMaterial.SetFloat("_DispAmount", newDispamount);

    }
}
