using UnityEngine;

/// <summary>
/// Keeps the Particle at this object's position, at a fixed height
/// </summary>
public class ParticleFollow : MonoBehaviour
{
    public GameObject Particle;

    void Start()
    {
        // Placed here before activation so it does not first appear at its old position.
        Particle.transform.position = transform.position;
        Particle.SetActive(true);
    }

    void Update()
    {
        var pos = transform.position;
        // Height is pinned at 0.75 whatever this object's own y.
        pos.y = .75f;
        Particle.transform.position = pos;
    }
}
