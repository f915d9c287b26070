using UnityEngine;
using UnityEngine.Audio;

public class AudioTunnel : MonoBehaviour
{
    public AudioMixerSnapshot enterSnapShot;
    public AudioMixerSnapshot exitSnapShot;

    private ParticleSystem weatherEffects;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an object tagged "Weather" at start. Without it, the lookup returns null and
        // GetComponent throws.
        weatherEffects = GameObject.FindGameObjectWithTag("Weather").GetComponent<ParticleSystem>();    
    }

    /// <summary>
    /// Only the player's car switches the mix. GetComponentInParent lets a car's child colliders
    /// count.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
         //if player enter the tunnel BGM audio will be muted
        //and ingame sound effect will appear
        Car car = other.GetComponentInParent<Car>();

        if (car != null && car.CarType == Car.type.player)
        {
            enterSnapShot.TransitionTo(0.5f);
            if (weatherEffects !=null)
            {
                // Weather particles stop inside the tunnel and resume on exit.
                weatherEffects.Stop();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        Car car = other.GetComponentInParent<Car>();
        if(car != null && car.CarType == Car.type.player)
        {
            exitSnapShot.TransitionTo(0.5f);
            if (weatherEffects != null)
            {
                weatherEffects.Play();
            } 
        }
    }
}
