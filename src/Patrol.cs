using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Simple and dirty way to patrol the map, going through the points in order and waiting at each one
/// </summary>
public class Patrol : MonoBehaviour
{
    [SerializeField] private Transform[] points;
    private int currentDestPoint;
    private NavMeshAgent agent;
    private Animator animator;
    private Rigidbody rb;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();

        NextPoint();
    }

    private void NextPoint()
    {
        agent.destination = points[currentDestPoint].position;
        // Wraps to the first point after the last; points must not be empty.
        currentDestPoint = (currentDestPoint + 1) % points.Length;
    }

    // Update is called once per frame
    void Update()
    {
        // remainingDistance is not reliable while the path is still being computed, hence the
        // pathPending check.
        if (!agent.pathPending && agent.remainingDistance < .5f)
        {
            StartCoroutine("WaitToTurn");

            // The next destination is set right away while the agent is stopped, so it heads there
            // once the 3 second wait ends.
            NextPoint();
        }
    }

    IEnumerator WaitToTurn()
    {
        agent.isStopped = true;
        animator.SetBool("Walking", false);
        Debug.Log("Bro");
        yield return new WaitForSeconds(3f);
        agent.isStopped = false;
        animator.SetBool("Walking", true);
        Debug.Log("Why");
    }
}
