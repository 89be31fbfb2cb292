/*
 * Tracks a seen meter that runs from 0 to maxSeenTime. Sight checks raise it through
 * IncrementSeenTime at 5 per second, and each frame it falls at 3 per second, so while watched it
 * climbs at about 2 per second net. With the default 10 it fills in about 5 seconds. At zero the
 * calm music plays and the meter hides; at maxSeenTime the game ends as a loss.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    [SerializeField]
    private float seenTime;
    [SerializeField]
    private float maxSeenTime = 10f;

    [SerializeField]
    private Image seenHUD;
    [SerializeField]
     private Image seenBG;

    [SerializeField]
    private bool hidden;

    void Update()
    {
        if(seenTime == 0)
        {
            AudioManager.audioManager.ChangeTrackCalm();
        }

        if (seenTime > 0)
        {
            DecrementSeenTime();
        }

        if(seenTime >= maxSeenTime)
        {
            LevelManager.levelManager.EndGame(false);

        }
    }

    public void IncrementSeenTime()
    {
        AudioManager.audioManager.ChangeTrackStress();
        if (!seenHUD.enabled || !seenBG.enabled)
        {
            seenHUD.enabled = true;
            seenBG.enabled = true;
        }
            // The meter only rises while below the cap, so a single step can overshoot maxSeenTime
            // slightly.
            if(seenTime < maxSeenTime)
        {
            seenTime += 5f * Time.deltaTime;

        }

        seenHUD.fillAmount = seenTime / maxSeenTime;
    }

    public void DecrementSeenTime()
    {
        seenTime -= 3f * Time.deltaTime;
        seenHUD.fillAmount = seenTime / maxSeenTime;

        if (seenTime <= 0)
        {
            seenTime = 0f;
            seenHUD.enabled = false;
            seenBG.enabled = false;
        }
    }
}
