/*
 * Shows two timed help screens in turn. The first appears alone. The second appears with a
 * spinning copy of the target letter's gift in front of the camera while the player is frozen. A
 * coroutine runs the sequence, and Update spins the copy for as long as it exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpScreens : MonoBehaviour
{
    [SerializeField]
    private GameObject helpScreen1;
    [SerializeField]
    private GameObject helpScreen2;
    private GameObject objectToFind;

    [SerializeField]
    private MovementController playerMovement;

    public void DisplayHelpScreens()
    {
        // Each screen stays up for five seconds.
        StartCoroutine(displayScreen(5f));
    }

    void Update()
    {

        if(objectToFind != null)
        {
            // Spins the copy 90 degrees per second about both its local X and Y axes.
            objectToFind.transform.Rotate(Time.deltaTime * 90f,0,0,Space.Self);
            objectToFind.transform.Rotate(0, Time.deltaTime * 90f, 0, Space.Self);
        }
    }

    IEnumerator displayScreen(float time)
    {
        helpScreen1.SetActive(true);
        yield return new WaitForSeconds(time);

        helpScreen1.SetActive(false);
        helpScreen2.SetActive(true);
        objectToFind = Instantiate(LevelManager.levelManager.mailToFind.GetComponent<Mail>().gift, Camera.main.transform.position + (Camera.main.transform.forward * 1.5f), Quaternion.identity);

        playerMovement.canMove = false;
        yield return new WaitForSeconds(time);

        playerMovement.canMove = true;
        helpScreen2.SetActive(false);
        Destroy(objectToFind);
    }
}
