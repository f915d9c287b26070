/*
 * Holds world-space waypoints, draws them as gizmos, and can rebuild one trigger sphere child for
 * each waypoint.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaypointGroup : MonoBehaviour
{
  
    public float radius;

    public List<Vector3> waypointList = new List<Vector3>(); // stores world space coordinates of waypoints

    public List<SphereCollider> waypointCols = new List<SphereCollider>();

	public void AddWaypointColliders()
	{
        waypointCols.Clear();
		// Children are destroyed from the last index down, since DestroyImmediate removes each one
		// at once.
		for(int i=transform.childCount-1; i>=0; i--)
		{
			DestroyImmediate(transform.GetChild(i).gameObject);
		}
        for(int i=0; i<waypointList.Count; i++)
        {
            GameObject col = new GameObject("waypointCol"); // make a new gameobject containing the collider and add it to the parent(group)
            col.transform.position = waypointList[i];         
            col.transform.parent = transform;            
            SphereCollider sc = col.AddComponent<SphereCollider>();
            sc.radius = radius;
            sc.isTrigger = true;
            sc.gameObject.layer = LayerMask.NameToLayer("WayPoint");
            sc.gameObject.tag = "WayPoint";
            // Each collider is named by its index and faces the next waypoint, wrapping so the
            // last one faces the first: with five points, index 4 looks at index 0.
            sc.name = i.ToString();
            sc.transform.rotation = Quaternion.LookRotation(waypointList[(i+1)%waypointList.Count] - sc.transform.position);
        }        
	}
	void OnDrawGizmos()
    {
        for(int i=0; i<waypointList.Count; i++)
        {
            // The first waypoint gets a sphere of radius 10 and the others radius 2; lines join
            // consecutive points without closing the loop.
            if(i==0)
            {
                Gizmos.DrawWireSphere(waypointList[i],10);
            }
            else
            {
                Gizmos.DrawWireSphere(waypointList[i],2);
            }
        }

        for(int i=0; i<waypointList.Count-1; i++)
        {
            Gizmos.DrawLine(waypointList[i], waypointList[i+1]);
        }
    }
}
