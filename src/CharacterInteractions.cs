/*
 * Lets the player pick up one letter with a mouse click, inspect it in front of the camera, swap
 * it for its gift with E, and put it down with a second E. Two flags hold the state: a click sets
 * holdingMail, the first E swaps to holdingGift, and the second E clears both. A new click picks
 * something up only while neither flag is set. Picking up the letter whose ID matches the level's
 * target ends the game as a win. Trigger enter and exit track the nearby mailbox, and E opens it
 * only when nothing is held.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterInteractions : MonoBehaviour
{
    [SerializeField]
    private float objectRotSpeed;

    bool canOpenMailbox;
    public GameObject currentMailbox;
    GameObject clickedMail;
    GameObject clickedGift;

    bool holdingMail;
    bool holdingGift;

    Vector3 clickedMailOriginalPos;

    public LayerMask raycastLayerMask;
    MovementController movementController;

    void Start()
    {
        movementController = GetComponent<MovementController>();
    }

    // Update is called once per frame
    void Update()
    {
        //If player clicks and isn't holding mail or a gift
        if (Input.GetMouseButtonDown(0) && !holdingMail && !holdingGift)
        {
            //finds what the player is clicking on
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, 3000f, raycastLayerMask))
            {
                //if the player is clicking on mail, pick up.
                if (hit.transform.gameObject.GetComponent<Mail>())
                {


                    // Movement is frozen while a letter is held; the drop branch below turns it
                    // back on.
                    movementController.canMove = false;
                    clickedMail = hit.transform.gameObject;
                    clickedMailOriginalPos = clickedMail.transform.position;
                    holdingMail = true;
                    // Clearing both velocities and gravity keeps the letter floating where it is
                    // placed instead of falling out of view.
                    clickedMail.GetComponent<Rigidbody>().velocity = new Vector3();
                    clickedMail.GetComponent<Rigidbody>().angularVelocity = new Vector3();
                    clickedMail.GetComponent<Rigidbody>().useGravity = false;
                    clickedMail.transform.rotation = Quaternion.identity;
                    // Placed two units in front of the camera for inspection.
                    clickedMail.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 2;

                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;

                    // Compares by ID against the level's target, because the held letter is a
                    // spawned copy and is not the same object as the target entry.
                    if(clickedMail.GetComponent<Mail>().ID == LevelManager.levelManager.mailToFind.GetComponent<Mail>().ID)
                    {
                        LevelManager.levelManager.EndGame(true);
                    }

                    // The mailbox prompt stays hidden while something is held.
                    if (currentMailbox)
                    {
                        currentMailbox.GetComponent<Mailbox>().mailboxUI.SetActive(false);
                    }
                }
            }

        }
        //if player presses the e key and is holding mail, swap to gift.
        else if (Input.GetKeyDown(KeyCode.E) && holdingMail)
        {
            // Swap: plays the poof sound and particles, hides the letter and spawns its gift two
            // units in front of the camera. The letter stays in clickedMail so it can be brought
            // back.
            AudioManager.audioManager.PlayPoof();
            ParticleManager.particleManager.MoveParticle();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            holdingMail = false;
            holdingGift = true;
            clickedMail.SetActive(false);

            
            clickedGift = Instantiate(clickedMail.GetComponent<Mail>().gift);
            clickedGift.transform.rotation = Quaternion.identity;
            clickedGift.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 2;
        }
        //if player presses the e key and is holding a gift, drop gift and put the mail down in front of the player.
        else if (Input.GetKeyDown(KeyCode.E) && holdingGift)
        {
            // Drop: the gift is destroyed, and the hidden letter is reactivated three units ahead
            // of the player with gravity on, so it falls. Movement and the locked, hidden cursor
            // come back.
            Destroy(clickedGift);
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            movementController.canMove = true;

            clickedMail.SetActive(true);
            clickedMail.GetComponent<Rigidbody>().useGravity = true;
            clickedMail.transform.position = transform.position + (transform.forward * 3);
            holdingMail = false;
            holdingGift = false;
            // With both flags false and clickedMail cleared, the next click can pick up any
            // letter.
            clickedMail = null;

            // The prompt returns only if the nearby box still holds letters.
            if (currentMailbox && !currentMailbox.GetComponent<Mailbox>().empty)
            {
                currentMailbox.GetComponent<Mailbox>().mailboxUI.SetActive(true);
            }
        }
        //if the player hits the e key while near an enclosed mailbox, open it.
        else if (canOpenMailbox && Input.GetKeyDown(KeyCode.E) && !holdingMail && !currentMailbox.GetComponent<Mailbox>().empty && currentMailbox.GetComponent<Mailbox>().canSpawn)
        {
            // Each E press releases one letter. The checks above keep this from being called on an
            // empty box or one that cannot spawn.
            currentMailbox.GetComponent<Mailbox>().OpenMailBox();
        }
        //player rotates mail and gift by holding the left mouse button
        if (holdingGift && Input.GetMouseButton(0))
        {
            // Mouse deltas become torque on the held object's rigid body: horizontal movement
            // spins it about the vertical axis and vertical movement about the horizontal one,
            // both negated.
            float objectRotHorizontal = -Input.GetAxis("Mouse X") * objectRotSpeed;
            float objectRotVertical = -Input.GetAxis("Mouse Y") * objectRotSpeed;
            clickedGift.GetComponent<Rigidbody>().AddTorque(new Vector3(objectRotVertical, objectRotHorizontal, 0f) * Time.deltaTime);
            
        }
        else if (holdingMail && Input.GetMouseButton(0))
        {
            float objectRotHorizontal = -Input.GetAxis("Mouse X") * objectRotSpeed;
            float objectRotVertical = -Input.GetAxis("Mouse Y") * objectRotSpeed;
            clickedMail.GetComponent<Rigidbody>().AddTorque(new Vector3(objectRotVertical, objectRotHorizontal, 0f) * Time.deltaTime);
        }

    }

    private void OnTriggerEnter(Collider other)
    {
        // Entering a mailbox trigger makes it the current box and shows its prompt if it still has
        // letters. A later overlapping box replaces it.
        if (other.tag == "Mailbox")
        {
            canOpenMailbox = true;

            currentMailbox = other.gameObject;

            if(currentMailbox.GetComponent<Mailbox>().empty == false)
            {
                currentMailbox.GetComponent<Mailbox>().mailboxUI.SetActive(true);
            }
        }
    }

    /// <summary>
    /// If two mailbox triggers overlap, leaving the one that was replaced does nothing, because it
    /// is no longer currentMailbox.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Mailbox" && other.gameObject == currentMailbox)
        {
            // Only leaving the current mailbox's trigger clears it.
            currentMailbox.GetComponent<Mailbox>().mailboxUI.SetActive(false);
            canOpenMailbox = false;
            currentMailbox = null;
        }
    }
}
