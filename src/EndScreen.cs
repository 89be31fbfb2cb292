/*
 * Holds the win and game-over sprites for the result image, and either reloads the active scene to
 * play again or quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndScreen : MonoBehaviour
{
    public Sprite gameOver;
    public Sprite win;

    public Image resultSprite;
 
public void PlayAgain()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Exit()
    {
        Application.Quit();
    }
}
