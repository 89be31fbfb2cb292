/*
 * Runs the start menu by swapping which panel is active. The buttons open the help or credits
 * panels, and a click steps through the two help pages or closes the credits. StartButton hides
 * the menu, lets the player move, flips the timer on, shows the help screens and locks the hidden
 * cursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMenu : MonoBehaviour
{
    public GameObject howToPlay;
    public GameObject howToPlay2;
    public GameObject credits;
    public GameObject mainUI;
    // For showing the first help screen
    [SerializeField] private HelpScreens helpscreen;
    [SerializeField] private Image cursorImage;

    private void Update()
    {
        // Click to go trough the how to play
        if(Input.GetMouseButtonDown(0) && isActiveAndEnabled)
        {
            // Only one branch runs per click, so the first help page goes to the second, and the
            // second goes back to the main menu.
            if(howToPlay.activeInHierarchy)
            {
                howToPlay.SetActive(false);
                howToPlay2.SetActive(true);
            }
            else if(howToPlay2.activeInHierarchy)
            {
                howToPlay2.SetActive(false);
                mainUI.SetActive(true);
            }
            else if(credits.activeInHierarchy)
            {
                credits.SetActive(false);
                mainUI.SetActive(true);
            }
        }
    }

    public void StartButton()
    {
        // Deactivating this object also stops its Update, which ends the click handling.
        gameObject.SetActive(false);
        LevelManager.levelManager.player.GetComponent<MovementController>().canMove = true;
        // ToggleTimer flips the timer's state, so this call starts it only if it was inactive
        // before.
        LevelManager.levelManager.timer.ToggleTimer();
        helpscreen.DisplayHelpScreens();
        cursorImage.enabled = true;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void HowToPlay()
    {
        mainUI.SetActive(false);
        howToPlay.SetActive(true);
    }

    public void Credits()
    {
        mainUI.SetActive(false);
        credits.SetActive(true);
    }

    public void ExitButton()
    {
        Application.Quit();
    }
}
