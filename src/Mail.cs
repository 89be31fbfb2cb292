/*
 * Unity component that only stores an ID, a gift object and two flags.
 */
using UnityEngine;

public class Mail : MonoBehaviour {

    public int ID;
    public GameObject gift;
    public bool rareItem;
    public bool hasSpawned;
}
