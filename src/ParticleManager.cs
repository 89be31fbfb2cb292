/*
 * Keeps the first instance as a static access point. MoveParticle places the poof effect one unit
 * in front of the main camera and plays it, and Update keeps the car effect on the car whenever
 * one is assigned.
 */
using UnityEngine;

/// <summary>
/// Moves particles in front of camera
/// </summary>
public class ParticleManager : MonoBehaviour
{
    public static ParticleManager particleManager;
    public GameObject PoofParticle;
    public GameObject CarParticle;
    public GameObject Car;
    private void Awake()
    {
        // Later instances leave the first one in place.
        if (particleManager == null)
        {
            particleManager = this;
        }
    }
    public void MoveParticle()
    {
        PoofParticle.transform.position = Camera.main.transform.position + Camera.main.transform.forward;
        PoofParticle.GetComponent<ParticleSystem>().Play();
    }

    void Update()
    {
        if(Car != null)
        {
            CarParticle.transform.position = Car.transform.position;
        }
    }
}
