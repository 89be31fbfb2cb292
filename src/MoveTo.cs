/*
 * Walks a navigation agent through the destinations in order, then loops back to the first. Update
 * reapplies the speed settings every frame, so changes in the inspector take effect while running.
 * It switches to the next point once the agent is within 5 units of the current one.
 */
using UnityEngine;

public class MoveTo : MonoBehaviour
{

    public Transform[] destinations;

    [SerializeField]
    private float MoveSpeed = 2;

    [SerializeField]
    private float AngularSpeed = 3;

    [SerializeField]
    private bool autoBreaking = true;

    private UnityEngine.AI.NavMeshAgent agent;

    int currentIndex;

    [SerializeField]
    Vector3 currentDestination;

    // Start is called before the first frame update
    void Start()
    {
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        agent.destination = destinations[0].position;
    }

    // Update is called once per frame
    void Update()
    {
        agent.speed = MoveSpeed;
        agent.angularSpeed = AngularSpeed;
        agent.autoBraking = autoBreaking;
        agent.obstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance;
        UpdateLocation();

    }

    void UpdateLocation()
    {
        // The 5-unit threshold lets the agent turn toward the next point before it reaches this
        // one exactly.
        float dist = Vector3.Distance(destinations[currentIndex].position, transform.position);
        currentDestination = destinations[currentIndex].position;
        if (dist < 5f)
        {

            if (currentIndex < destinations.Length - 1)
            {
                currentIndex += 1;
                agent.destination = destinations[currentIndex].position;
            }
            else
            {
                currentIndex = 0;
                agent.destination = destinations[currentIndex].position;
            }
        }



    }
}
