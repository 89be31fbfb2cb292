/*
 * Gives an object a sight check that switches on at random. One coroutine rolls chanceOfPeek every
 * SecondsBetweenPeekChance seconds. On a hit it hands over to a vision coroutine that casts a half
 * circle of rays once per frame and raises the seen meter of any Player it hits. The vision phase
 * ends after detectionTime unless infiniteDetectionTime is set. It then hides its indicator and
 * starts the rolling again, so the two coroutines take turns, tracked in currentCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SightGenerator : MonoBehaviour
{
    [SerializeField]
    private float detectionDistance = 5f;
    [SerializeField]
    private int checkDetail = 90;

    [SerializeField]
    private float detectionTime = 10f;
    
    GameObject collidedObject;

    Coroutine currentCoroutine;

    [SerializeField, Range(0f, 1f)]
    private float chanceOfPeek = 0.1f;
    [SerializeField]
    private float SecondsBetweenPeekChance = 2f;

    [SerializeField]
    private bool seenPlayer;

    [SerializeField]
    private GameObject UICanvas;
    [SerializeField]
    private Image imageUI;
    [SerializeField]
    private Image imageBG;

   [SerializeField]
    private LayerMask TargetLayer;

    [SerializeField]
    private bool infiniteDetectionTime;

    // Start is called before the first frame update
    void Start()
    {

        currentCoroutine = StartCoroutine(CheckForPeek());

    }

    void LateUpdate()
    {
    }

    IEnumerator CheckForPeek()
    {
        while (true)
        {
            // With the defaults 0.1 and 2 seconds, the tenth roll succeeds on average; since the
            // first roll happens at once, that is about 18 seconds in.
            if (UnityEngine.Random.Range(0f, 1f) < chanceOfPeek)
            {
                if (currentCoroutine != null)
                {
                    StopCoroutine(currentCoroutine);
                }
                currentCoroutine = StartCoroutine(VisionCheck());
                break;
            }
            yield return new WaitForSeconds(SecondsBetweenPeekChance);

        }
        yield return new WaitForEndOfFrame();
    }

    IEnumerator VisionCheck()
    {
        float startTime = Time.time;
        imageUI.enabled = true;
        imageBG.enabled = true;
        while (true)
        {

            // Keeps the indicator canvas facing the main camera.
            UICanvas.transform.LookAt(Camera.main.transform);

            if (!infiniteDetectionTime)
            {
                // The fill runs down from 1 to 0 over detectionTime; with 10 seconds, 4 seconds in
                // it shows 0.6.
                imageUI.fillAmount = 1f-((Time.time - startTime) / detectionTime);
                if (Time.time - startTime > detectionTime)
                {
                    break;
                }
            }
            else
            {
                imageUI.fillAmount = 1f;
            }

            collidedObject = CheckForPlayer(checkDetail);
            if (collidedObject != null)
            {
                // CheckForPlayer returns only objects with a Player, so any result raises the
                // meter. This runs once per frame, which matches the per-second rate in
                // IncrementSeenTime.
                if(collidedObject.GetComponent<Player>() != null)
                {
                    collidedObject.GetComponent<Player>().IncrementSeenTime();
                    seenPlayer = true;
                }
            }
            else
            {
                seenPlayer = false;
            }

            yield return new WaitForEndOfFrame();
        }
        imageBG.enabled = false;
        imageUI.enabled = false;
        seenPlayer = false;
        UnityEngine.Debug.Log("finished vision check");
        // Restarting the rolling here keeps currentCoroutine pointing at the live coroutine.
        currentCoroutine = StartCoroutine(CheckForPeek());

    }

    GameObject CheckForPlayer(int numberOfChecks)
    {
        float limit = Mathf.PI;

        for (int i = 0; i < numberOfChecks; ++i)
        {
            // With 90 checks, the rays are 2 degrees apart from 0 to 178 degrees; the ray at 180
            // is never cast. For an object turned only about the vertical axis, the extra -90
            // degree turn makes the fan run from its left through its front to its right.
            var theta = (float)i / numberOfChecks * limit;
            var point = new Vector3(Mathf.Sin(theta), 0f, Mathf.Cos(theta));
            point = Quaternion.Euler(0f, -90f, 0f) * (transform.rotation * point);
            Ray checkRay = new Ray(transform.position, point);
            UnityEngine.Debug.DrawRay(transform.position, point * detectionDistance, Color.red, 0.1f);
            RaycastHit hit;

            if (Physics.Raycast(checkRay, out hit, detectionDistance, TargetLayer))
            {
                UnityEngine.Debug.DrawRay(transform.position, point * hit.distance, Color.red, 0.1f);

                // Each ray reports only its nearest hit on TargetLayer, so an object on that layer
                // blocks the view behind it. The first ray that hits a Player ends the search.
                if (hit.distance < detectionDistance)
                {
                    if (hit.transform.GetComponent<Player>())
                    {
                        UnityEngine.Debug.Log("Hit" + hit.transform.name);
                        return hit.transform.gameObject;
                    }
                }
                
            }
        }

        // Null means no ray in the fan hit a Player.
        return null;
    }


}
