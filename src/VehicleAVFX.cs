using UnityEngine;

/// <summary>
/// Effects every car has: the NOS sounds and flames, the wall-grind sparks and the turning wheels.
/// VehicleVFX adds the player's camera effects and customisation on top.
/// </summary>
public class VehicleAVFX : MonoBehaviour, IUpdateOptimizer
{
    public AudioSource nosStart;
    public AudioSource nosLoop;
    public GameObject nosEffect;
    public ParticleSystem nosPickEffect;
    public ParticleSystem wallGrind;
    public GameObject[] wheels;
    public Transform[] WheelTrans;
    public Texture baseTexture;
    public Color col = Color.white;
    public float wheelRadius = 0.4f;

    protected VehicleMovement movement;

    public virtual void Start()
    {
        movement = GetComponent<VehicleMovement>();
    }

    /// <summary>
    /// Rolls the wheels by the distance the car moved forward this frame.
    /// </summary>
    public virtual void Tick()
    {
        float angle = movement.speed * Time.deltaTime / (2 * Mathf.PI * wheelRadius) * 360f;
        for (int i = 0; i < wheels.Length; i++)
        {
            wheels[i].transform.localRotation = wheels[i].transform.localRotation * Quaternion.Euler(angle, 0, 0);
        }
    }

    public virtual void FixedTick()
    {
    }

    /// <summary>
    /// Keeps the sparks at the point where the car grinds along.
    /// </summary>
    protected void OnCollisionStay(Collision collision)
    {
        wallGrind.transform.position = collision.contacts[0].point;
    }
}
