using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// If car is in this zone mail box wont spawn the car and UI wont show
/// </summary>
public class NoSpawnZone : MonoBehaviour
{
    [SerializeField] private Mailbox mailbox;
    private void OnTriggerEnter(Collider other)
    {
        // Only colliders on layer 8 count; anything else entering or leaving leaves the mailbox as
        // it is.
        if(other.gameObject.layer == 8)
        {
            mailbox.mailboxUI.SetActive(false);
            mailbox.canSpawn = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.layer == 8)
        {
            // An empty mailbox keeps its UI hidden on exit, but spawning is re-enabled either way.
            if(!mailbox.empty)
            {
                mailbox.mailboxUI.SetActive(true);
            }
            mailbox.canSpawn = true;
        }
    }
}
