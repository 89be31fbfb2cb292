using UnityEngine;

/// <summary>
/// Keeps the offset to the target that was there at Start.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform target;

    private Vector3 offset;

    // Start is called before the first frame update
    void Start()
    {
        offset = transform.position - target.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = target.transform.position + offset;
    }
}
