/*
 * At start, shows a copy of the target letter inside the UI at the display position, with gravity
 * off so it stays there.
 */
using UnityEngine;

public class LostItemDisplay : MonoBehaviour
{
    [SerializeField]
    private Transform displayPosition;

    [SerializeField]
    private GameObject UI;

    void Start()
    {
        GameObject displayItem = Instantiate(LevelManager.levelManager.mailToFind);
        displayItem.GetComponent<Rigidbody>().useGravity = false;
        displayItem.transform.SetParent(UI.transform, false);
        displayItem.transform.position = displayPosition.position;
    }

    void Update()
    {

    }
}
