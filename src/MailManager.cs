using UnityEngine;

/// <summary>
/// The ID is each entry's index in typesOfMail, which is what the win check compares.
/// </summary>
public class MailManager : MonoBehaviour
{
    public static MailManager mailManager;

    public GameObject[] typesOfMail;

    private void Awake()
    {
        if (mailManager == null)
        {
            mailManager = this;
        }

        int i = 0;

        foreach(GameObject mail in typesOfMail)
        {
            mail.GetComponent<Mail>().ID = i;
            // A new game starts with no rare letter, so a replay does not keep the last one's flag.
            mail.GetComponent<Mail>().rareItem = false;
            i += 1;
        }
    }
}
