/*
 * Sets up and ends a round. On waking it becomes the shared instance, freezes the player, picks
 * one letter type at random as the target and flags it rare. On start it hides that letter in one
 * random mailbox. EndGame sets the win or game-over image, then runs a short sequence that stops
 * the timer, frees the cursor and shows the end screen. The rare and spawned flags are written to
 * the shared typesOfMail entry rather than to a copy, so they are cleared again when the
 * application quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    Mailbox[] mailboxes;
    public static LevelManager levelManager;

    public GameObject player;
    public GameObject mailToFind;

    public bool assignedMail;
    public bool foundMail;

    public GameObject startMenu;

    public GameObject endScreen;

    public Timer timer;

    [SerializeField]
    private Image cursorImage;



    private void Awake()
    {
        if (levelManager == null)
        {
            levelManager = this;
        }
 
        mailboxes = FindObjectsOfType<Mailbox>();

        player.GetComponent<MovementController>().canMove = false;

        // Needs MailManager's Awake to have run first, so that its shared instance and list exist.
        // The rare flag set here is what Mailbox.GenerateMail checks to avoid drawing this type as
        // a filler letter.
        mailToFind = MailManager.mailManager.typesOfMail[Random.Range(0, MailManager.mailManager.typesOfMail.Length)];
        mailToFind.GetComponent<Mail>().rareItem = true;
    }

    void Start()
    {
        // Runs in Start, after every mailbox's Awake has filled its mail array, so that one filled
        // slot is then overwritten with the target.
        AssignMailToFind();
    }

    public void AssignMailToFind()
    {
        int randomMailbox = Random.Range(0, mailboxes.Length);
        mailboxes[randomMailbox].AssignMail(mailToFind);
        Debug.Log("Spawned mail to find in " + mailboxes[randomMailbox].name);
        mailToFind.GetComponent<Mail>().hasSpawned = true;

        assignedMail = true;
    }

    public IEnumerator EndSequence()
    {
        timer.ToggleTimer();
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        cursorImage.enabled = false;
        yield return new WaitForSeconds(0);
        endScreen.SetActive(true);
    }

    void OnApplicationQuit()
    {
        ResetPrefabs();
    }

    void ResetPrefabs()
    {
        levelManager.mailToFind.GetComponent<Mail>().rareItem = false;
        levelManager.mailToFind.GetComponent<Mail>().hasSpawned = false;
    }

    public void EndGame(bool won)
    {
        if (won)
        {
            endScreen.GetComponent<EndScreen>().resultSprite.sprite = endScreen.GetComponent<EndScreen>().win;
            StartCoroutine("EndSequence");

        }
        else
        {
            endScreen.GetComponent<EndScreen>().resultSprite.sprite = endScreen.GetComponent<EndScreen>().gameOver;

            foundMail = true;
            StartCoroutine("EndSequence");
        }
    }
}
