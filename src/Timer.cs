/*
 * Adds frame time to timeElapsed while active. ToggleTimer pauses or resumes without resetting the
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
public class Timer : MonoBehaviour
{
    [SerializeField] private Text timerText;
    public float timeElapsed;
    private bool timerActive;

    void Update()
    {
        if(timerActive)
        {
            timeElapsed += Time.deltaTime;
            // The cast truncates, so 12.9 seconds shows as 12.
            timerText.text = ((int)timeElapsed).ToString();
        }
    }

    public void ToggleTimer()
    {
        timerActive = !timerActive;
    }
}
