/*
 * Moves the player with the movement axes and turns the body and camera with the mouse, but only
 * while canMove is true. Holding Left Shift sprints while stamina lasts. Stamina drains at 3 per
 * second and refills at 1 per second, and its bar shows only while it is being used or is below
 * the maximum. The body turns only left and right, while the camera also tilts up and down within
 * a clamp.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovementController : MonoBehaviour
{

    [SerializeField]
    private float MoveSpeed = 10;

    [SerializeField]
    private float RotSpeed = 5;

    [SerializeField]
    private float SprintSpeed = 14;

    [SerializeField]
    private float speedMultiplier = 2;

    float xRotation;
    float yRotation;

    public bool canMove = true;

    [SerializeField]
    private Rigidbody rb;

    [SerializeField]
    private float currentSpeed;

    [SerializeField]
    private float staminaMax = 10;
    [SerializeField]
    private float currentStamina = 10;
    [SerializeField]
    private Image staminaUI;
    [SerializeField]
    private Image staminaBG;

    [SerializeField]
    private float jumpHeight;

    [SerializeField]
    private float jumpCoolDown = 3f;

    [SerializeField]
    private bool grounded;


    [SerializeField]
    private float lowerRotationClamp = -90f;

    [SerializeField]
    private float upperRotationClamp = 90f;

    [SerializeField]
    private Camera playerCamera;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Reads input and moves once a frame, so each frame's mouse movement turns the view once.
    /// </summary>
    void Update()
    {
        float axisZ = Input.GetAxis("Vertical");
        float axisX = Input.GetAxis("Horizontal");
        float mouseX = Input.GetAxis("Mouse X") * 4.5f;
        float mouseY = Input.GetAxis("Mouse Y") * 2f;

        if (canMove)
        {
            // Sprinting needs stamina above zero. It can dip just below zero on its last frame,
            // and it must refill past zero before sprinting works again.
            if (Input.GetKey(KeyCode.LeftShift) && currentStamina > 0)
            {
                staminaUI.enabled = true;
                staminaBG.enabled = true;
                // With a maximum of 10, a full bar lasts about 3.3 seconds of sprinting and takes
                // 10 seconds to refill.
                currentStamina -= 3 * Time.deltaTime;
                currentSpeed = SprintSpeed;
                staminaUI.fillAmount = currentStamina / staminaMax;
            }
            else
            {
                if (currentStamina < staminaMax)
                {
                    staminaUI.enabled = true;
                    staminaBG.enabled = true;
                    staminaUI.fillAmount = currentStamina / staminaMax;
                    // The bar is drawn before this refill, so it shows the previous value. The
                    // last step can go slightly past staminaMax, which hides the bar on the next
                    // frame.
                    currentStamina += 1 * Time.deltaTime;
                }
                else
                {
                    staminaBG.enabled = false;
                    staminaUI.enabled = false;
                }
                currentSpeed = MoveSpeed;
            }

            MoveObject(axisX, axisZ, currentSpeed);
            RotateWithMouse(mouseX, mouseY);

        }


    }

    void MoveObject(float x, float z, float speed)
    {
        // Translate works in local space, so input moves the player relative to the way the body
        // faces; speed is in units per second.
        transform.Translate((x * Time.deltaTime * speed), 0, z * Time.deltaTime * speed);
    }

    void RotateWithMouse(float mouseX, float mouseY)
    {
        yRotation += mouseX;
        // Angles add up across frames. Moving the mouse up lowers xRotation, which tilts the
        // camera up, and the clamp stops pitch at the bounds (±90 by default).
        xRotation -= mouseY;

        xRotation = Mathf.Clamp(xRotation, lowerRotationClamp, upperRotationClamp);

        transform.eulerAngles = new Vector3(0, yRotation, 0);
        playerCamera.transform.eulerAngles = new Vector3(xRotation, yRotation, 0);
    }

    void RotateToVector(float horizontal, float speed)
    {
        transform.Rotate(0, horizontal * Time.deltaTime * speed, 0);
    }

}
