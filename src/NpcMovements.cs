/*
 * Makes an NPC wander on the NavMesh. The owning client picks a random reachable point every few
 * seconds. Every client sets the Walk and Idle animator flags from the agent's remaining distance
 * and from inHand, which NetworkCare sets while the NPC is carried.
 */
using UnityEngine;
using UnityEngine.AI;

public class NpcMovements : Photon.Pun.MonoBehaviourPunCallbacks
{
    public float wanderRadius;
    public float wanderTimer;
    private Transform target;
    private NavMeshAgent agent;
    public float timer;
    Animator anim;

    public bool inHand;
    private void OnEnable()
    {
        agent = GetComponent<NavMeshAgent>();
        // timer starts at wanderTimer's inspector value, before wanderTimer is re-rolled to 1–5
        // whole seconds.
        timer = wanderTimer;
        wanderTimer = Random.Range(1, 6);
        wanderRadius = 4;
        anim = GetComponent<Animator>();

    }

    // Update is called once per frame
    void Update()
    {
        if (!inHand)
        {
            timer += Time.deltaTime;
            anim.SetBool("Idle", false);
            // Only the owner picks destinations; the next wait is 1 to 11 whole seconds.
            if (timer >= wanderTimer && photonView.IsMine)
            {
                wanderTimer = Random.Range(1, 12);
                Vector3 newPos = RandomNavSphere(transform.position, wanderRadius, -1);
                agent.SetDestination(newPos);
                timer = 0;

            }
            if (agent.remainingDistance < 0.5f)
            {
                anim.SetBool("Walk", false);
            }
            else
            {
                anim.SetBool("Walk", true);
            }
        }
        else
        {
            anim.SetBool("Idle", true);
        }
    }


    public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
    {
        Vector3 randDirection = Random.insideUnitSphere * dist;

        randDirection += origin;

        // Searches for the nearest NavMesh point within dist of the random point, where mask -1
        // means all areas. If none is found, the NPC targets its own position.
        if (!NavMesh.SamplePosition(randDirection, out NavMeshHit navHit, dist, layermask)) return origin;

        return navHit.position;
    }
}
