/*
 * Gives the scene one shared audio object, reached through a static field, that plays one-shot
 * sound effects and switches between two music tracks. Both tracks start together and keep
 * playing. A switch only changes their mixer volume parameters, so the muted track stays in step
 * and comes back at the same point.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance leaves it as it is.
    /// </summary>
    public static AudioManager audioManager;

    public AudioMixer mixer;

    public AudioSource Music1;
    public AudioSource Music2;

    public AudioSource Footstep;
    public AudioSource Impact;
    public AudioSource Poof;

    private void Awake()
    {
        if(audioManager == null)
        {
            audioManager = this;
        }
    }

    private void Start()
    {
        // Music2 starts muted at -80 dB, so only Music1 is heard at first.
        mixer.SetFloat("Music2Vol", -80f);
        Music1.Play();
        Music2.Play();
    }

    /// <summary>
    /// Called when the player is seen; turns up Music2.
    /// </summary>
    public void ChangeTrackStress()
    {
        mixer.SetFloat("Music1Vol", -80f);
        mixer.SetFloat("Music2Vol", 0f);
    }

    public void ChangeTrackCalm()
    {
        mixer.SetFloat("Music2Vol", -80f);
        mixer.SetFloat("Music1Vol", 0f);
    }

    public void PlayPoof()
    {
        Poof.Play();
    }

    public void PlayImpact()
    {
        Impact.Play();
    }

    public void PlayFootstep()
    {
        Footstep.Play();
    }
}
