/*
 * Holds a random list of letter types and releases them one at a time. On waking it fills the list
 * with random types and skips the rare one. LevelManager later overwrites one random slot with the
 * target letter. Each OpenMailBox call spawns the next letter and throws it out, and the box marks
 * itself empty after the last one.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mailbox : MonoBehaviour
{
    [SerializeField]
    private int minNumMail;
    [SerializeField]
    private int maxNumMail;

    public GameObject[] mail;

    [SerializeField]
    private GameObject mailSpawnPosition;

    public GameObject mailboxUI;

    public bool canSpawn = true;

    public int mailOpened;
    [SerializeField]
    private float floatStrength = 2f;

    public bool empty;

    [SerializeField]
    private Image worldSpaceMarker;

    // Update is called once per frame
    void Update()
    {
    }

    private void Awake()
    {
        if (!empty)
        {
            worldSpaceMarker.enabled = true;
        }
        else
        {
            worldSpaceMarker.enabled = false;
        }
        GenerateMail();
    }

    private void GenerateMail()
    {
        // The integer Range excludes its upper bound, so with 2 and 5 a box gets 2, 3 or 4
        // letters.
        int randMail = Random.Range(minNumMail, maxNumMail);

        mail = new GameObject[randMail];

        for (int i = 0; i < mail.Length; ++i)
        {
            int randTypeOfMail = Random.Range(0, MailManager.mailManager.typesOfMail.Length);

            // A rare type is swapped for the next type in the list, wrapping to 0 at the end; with
            // 4 types and index 3 rare, a draw of 3 becomes 0.
            if (MailManager.mailManager.typesOfMail[randTypeOfMail].GetComponent<Mail>().rareItem)
            {
                randTypeOfMail += 1;
                if (randTypeOfMail >= MailManager.mailManager.typesOfMail.Length)
                {
                    randTypeOfMail = 0;
                }
            }

            var type = MailManager.mailManager.typesOfMail[randTypeOfMail];

            if (mail[i] == null)
            {
                mail[i] = type;
            }
        }
    }

    public void OpenMailBox()
    {
        GameObject newMail = Instantiate(mail[mailOpened], mailSpawnPosition.transform.position, Quaternion.identity);
        Vector3 forceVector = transform.forward;
        // Spreads the letters sideways. With 4 letters, (mailOpened - 2) * 2 gives -4, -2, 0 and 2
        // units along transform.right, so each letter flies in a different direction.
        forceVector += (transform.right * (mailOpened - (mail.Length / 2)) * 2);
        
        newMail.GetComponent<Rigidbody>().AddForce(forceVector, ForceMode.Impulse);


        mailOpened += 1;
        if (mailOpened == mail.Length)
        {
            empty = true;
            mailboxUI.SetActive(false);
            worldSpaceMarker.enabled = false;
        }
    }

    public void AssignMail(GameObject priorityMail)
    {
        // Overwrites an existing slot, so the box's letter count does not change.
        int mailIndex = Random.Range(0, mail.Length);
        Debug.Log(mailIndex);
        mail[mailIndex] = priorityMail;

    }
}
