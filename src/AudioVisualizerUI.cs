/*
 * Each frame samples the spectrum of this object's AudioSource, eases child Buttons and extra
 * transforms toward a scale and rotation set by the first bin, and drives particle emission from
 * the fourth bin.
 */
using UnityEngine;
using UnityEngine.UI;
public class AudioVisualizerUI : MonoBehaviour
{
    public FFTWindow fFTWindow;
    public float numberOfSmaples = 1024f;
    public float hightMultiplier = 2f;
    public ParticleSystem particles;
    public float particleMultiplier = 500f;
    public Transform[] additionalObjects;

    AudioSource audio;
    Button[] imagesObjects;

    void Start()
    {
        audio = GetComponent<AudioSource>();
    }

    void Update()
    {
        // Re-queried every frame, so Buttons added or removed at runtime are picked up.
        imagesObjects = GetComponentsInChildren<Button>();
        float[] data = new float[1024];

        audio.GetSpectrumData(data, 0, fFTWindow);

        // Only the lowest bin is used, e.g. 0.1 × 2 gives height 0.2, so target scale (1.2, 1.2,
        // 1) and target z rotation 5.
        float height = data[0] * hightMultiplier;

        Vector3 startScale = Vector3.one;
        Vector3 startRotation = Vector3.one;

        Vector3 targetRotation = startRotation + new Vector3(0, 0, height * 20);

        Vector3 targetScale = startScale + new Vector3(height, height, 0);

        for (int i = 0; i < imagesObjects.Length; i++)
        {
            imagesObjects[i].transform.localEulerAngles = Vector3.Lerp(imagesObjects[i].transform.localEulerAngles, targetRotation, 20 * Time.deltaTime);
            imagesObjects[i].transform.localScale = Vector3.Lerp(imagesObjects[i].transform.localScale, targetScale, 5 * Time.deltaTime);
        }

        for (int i = 0; i < additionalObjects.Length; i++)
        {
            additionalObjects[i].transform.localScale = Vector3.Lerp(additionalObjects[i].transform.localScale, targetScale, 20 * Time.deltaTime);
        }

        // Fourth bin, scaled by 5, sets emission, speed and size together, so all three rise and
        // fall in step.
        float partHeight = data[3] * 5;
        particles.emissionRate = partHeight * particleMultiplier;
        particles.startSpeed = partHeight * 100;
        particles.startSize = partHeight * 2;

    }
}
