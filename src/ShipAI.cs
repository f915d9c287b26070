 
/*
 * Computes steering inputs for an AI vehicle following a waypoint list. Tick writes h, v and brake
 * from the direction to the current waypoint and moves on when close, but doesn't move the ship
 * itself.
 */
using UnityEngine;
using UnityEngine.AI;

public class ShipAI : MonoBehaviour
{    
    public WaypointGroup wayPointGroup;

    private NavMeshAgent agent;

    [SerializeField] public int currentWaypoint;

    private VehicleMovement movement;

    IUpdateOptimizer[] essentioalComponents; 

    public float v,h;
    public bool brake;
    
    void Start()
    {
        movement = GetComponent<VehicleMovement>();
        movement.driveForce +=  Random.Range(-3, 3);
        currentWaypoint = 1; 
    }
 
    public void Tick(float delta)
    {
        // A new world-x offset from -10 to 9 units is picked each call, so the aim point jitters.
        var distance = wayPointGroup.waypointList[currentWaypoint]
                     + Vector3.right*Random.Range(-10,10)
                     - transform.position;

        if(distance.magnitude <= 25)
        {
            // Skips ahead three waypoints and wraps around: with 10 waypoints, index 8 becomes 1.
            currentWaypoint = (currentWaypoint + 3 ) % wayPointGroup.waypointList.Count;  
        }

        Vector3 localDir = distance;
        localDir = transform.InverseTransformDirection(localDir);
        localDir.Normalize();

        h = Mathf.Atan2(localDir.x,localDir.z);
        v = localDir.z;
         
        DrawArrow.ForDebug(transform.position + Vector3.up, localDir*2, 1,20);

        // h is an angle in radians, so braking starts beyond about 23 degrees off the heading.
        brake = Mathf.Abs(h) > 0.4f;
    }

    private void CarHandeling()
    {
        
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(wayPointGroup.waypointList[(currentWaypoint + 1 ) % wayPointGroup.waypointList.Count], 2);
    }
}
