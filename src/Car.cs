/*
 * Knocks back any rigid body that hits it, along the line from its centre to the first contact
 * point, and plays the impact sound.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    [SerializeField]
    private float forceAmount = 100f;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<Rigidbody>())
        {
            Vector3 force = collision.contacts[0].point - transform.position;
            // Normalizing makes the impulse size equal forceAmount, however far the contact point
            // is from the centre.
            force = force.normalized * forceAmount;
            collision.gameObject.GetComponent<Rigidbody>().AddForce(force, ForceMode.Impulse);
            AudioManager.audioManager.PlayImpact();
        }
    }
}
