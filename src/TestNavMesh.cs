/*
 * On each left mouse click, sends the NavMeshAgent fetched in Start toward Target's current
 * position.
 */
using UnityEngine;

[System.Serializable]
public class TestNavMesh : MonoBehaviour
{
    private NavMeshAgent agent;

    public Transform Target;

    public virtual void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    public virtual void Update()
    {
        if (Input.GetMouseButtonDown(0)) {
            RunNavMesh();
        }
    }

    public virtual void RunNavMesh()
    {
        // Both flags are set so the agent itself moves and turns this object.
        agent.updatePosition = true;
        agent.updateRotation = true;
        agent.SetDestination(Target.position);
    }

    public virtual void Main()
    {
    }
}
