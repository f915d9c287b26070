/*
 * Tracks one car's progress around a loop of waypoints and handles its wreck and respawn. While
 * enabled, the car sits in GameManager's car list. Start caches the children of the
 * "WaypointGroup" object, renames them to their indices and sums the path length. Entering a
 * trigger while facing roughly the same way updates the current waypoint, lap count and distance
 * travelled, then asks GameManager to rerank positions. Tick, called from PlayerInput's update
 * loop, adds up lap time, and the destroy and reset methods swap the car for a physics wreck and
 * later put it back at its last waypoint.
 */
using System.Collections.Generic;
using UnityEngine;


public class Car : MonoBehaviour, IUpdateOptimizer
{
    public bool isActive;
    public bool destroyed;

    public enum type
    {
        player,
        target
    }
    public type CarType;
    public GameObject destroyedDemo;

    public Transform wayPointContainer;
    public VehicleMovement movement;

    private Vector3[] wayPoints;
    private Transform[] wayPointsTrans;
    public int currentLap;
    public int maxLaps;

    public int currentWayPoint;
    public int nextWayPoint;

    public string carName,riderName;

    public float totalLapTime;

    public bool wrongWay;

    [SerializeField]
    private float _maxDistance;
    [SerializeField]
    private float _myTotalDistance;
    [SerializeField]
    private float _lastLapDistance;

    private float health;

    private PlayerInput playerInput;

    public delegate void LapCleared(Car car);
    /// <summary>
    /// Raised once per completed lap, after currentLap, LastLapDistance and totalLapTime are
    /// updated and before the lap timer is cleared.
    /// </summary>
    public static event LapCleared OnLapCleared;

    public float maxDistance {
        get {
            return _maxDistance;
        }
        set {
            _maxDistance = value;
        }
    }


    public float myTotalDistance {
        get {
            return _myTotalDistance;
        }
        set {
            _myTotalDistance = value;
        }
    }

    public float LastLapDistance {
        get {
            return _lastLapDistance;
        }
        set {
            _lastLapDistance = value;
        }
    }

    public float Health {
        get {
            return health;
        }
        set {
            health = value;
        }
    }

    void OnEnable()
    {
        // Deactivating the car, as both destroy methods do, runs OnDisable and removes it from
        // this list; reactivating it adds it back.
        GameManager.Instance.cars.Add(GetComponent<Car>());
        wayPointContainer=GameObject.Find("WaypointGroup").transform;
  
    }

    void OnDisable()
    {
        GameManager.Instance.cars.Remove(GetComponent<Car>());
    }

    // Start is called before the first frame update
    void Start()
    {
        playerInput = GetComponent<PlayerInput>();
        movement = GetComponent<VehicleMovement>();
        currentWayPoint=0;
        myTotalDistance=0f;
        GetAllWayPoints();
    }

    void GetAllWayPoints()
    {
        if (wayPointContainer == null)
            return;       

        wayPoints=new Vector3[wayPointContainer.childCount];
        wayPointsTrans=new Transform[wayPointContainer.childCount];

        for (int i=0;i<wayPointContainer.childCount;i++)
        {
            wayPoints[i]=wayPointContainer.GetChild(i).position;
            wayPointsTrans[i]=wayPointContainer.GetChild(i);
            // Renaming each waypoint to its index lets OnTriggerEnter recover that index with
            // int.Parse.
            wayPointContainer.GetChild(i).gameObject.name=i.ToString();
        }

        // Each waypoint is turned to face the next one, and the last keeps its own rotation;
        // ResetCar reuses these rotations to aim a respawned car.
        for(int i=0;i<wayPointsTrans.Length-1;i++)
        {
            Vector3 dir=wayPointsTrans[i+1].localPosition-wayPointsTrans[i].localPosition;
            wayPointsTrans[i].localRotation=Quaternion.LookRotation(dir);
        }


        float distance=0;
        // maxDistance is the open path length from the first waypoint to the last; no segment back
        // to waypoint 0 is added.
        for(int i=0;i<wayPoints.Length-1;i++)
        {
            distance=distance+Vector3.Distance(wayPoints[i],wayPoints[i+1]);
        }
        maxDistance=distance;
    }

    void OnTriggerEnter(Collider other)
    {
        // A trigger whose forward is within 100 degrees of the car's counts as the right
        // direction; any trigger outside that sets wrongWay.
        float angle = Vector3.Angle(transform.forward, other.transform.forward);

        if(angle <= 100)
        { 
            if(other.CompareTag("WayPoint"))
            {
               currentWayPoint=int.Parse(other.name);

            }

           nextWayPoint=(currentWayPoint + 1) % wayPoints.Length;

           float distance=0f;

           // Path length from waypoint 0 to the current one; for example, index 2 sums segments
           // 0-1 and 1-2.
           for (int i=0;i<currentWayPoint;i++)
            {
               distance=distance+Vector3.Distance(wayPoints[i],wayPoints[i+1]);

            }

            // Reaching waypoint 0 ends a lap, and the distance so far becomes the base for the
            // next lap, so myTotalDistance keeps growing across laps.
            if(currentWayPoint==0 && other.CompareTag("WayPoint"))
            {
                currentLap++;
                LastLapDistance=myTotalDistance;
                totalLapTime=currentLapTime;
                OnLapCleared?.Invoke(this);
                currentLapTime=0f;
                

            }

            myTotalDistance=distance+LastLapDistance;

            GameManager.Instance.GivePosition();

            nextWayPoint = (currentWayPoint + 1) % wayPoints.Length;
            
            wrongWay=false;
        }
        else
        {
            wrongWay=true;
        }

    }

   public void EnableCar()
   {
       isActive=true;
   }

   public void DisableCar()
   {
       isActive=false;
       movement.onNOS=false;
   }


   public void DestroyCar()
   {
      // The wreck starts at the car's pose, gets an upward impulse of 5 and spins about the car's
      // right axis.
      GameObject demo= Instantiate(destroyedDemo,transform.position,transform.rotation);

      Rigidbody rb = demo.GetComponent<Rigidbody>();

      rb.isKinematic=false;

      rb.AddForce(Vector3.up*5f,ForceMode.Impulse);

      rb.angularVelocity=transform.right*20f;

       destroyed = true;

        // Deactivating the car also removes it from GameManager's list through OnDisable.
        gameObject.SetActive(false);
   }


   public GameObject DestroyCarReturn()
   {
      GameObject demo= Instantiate(destroyedDemo,transform.position,transform.rotation);

      Rigidbody rb = demo.GetComponent<Rigidbody>();

      rb.isKinematic=false;

      rb.AddForce(Vector3.up*3f,ForceMode.Impulse);

      rb.angularVelocity=transform.forward*10f;

      // The wreck keeps the car's current velocity; unlike DestroyCar, this wreck is destroyed
      // after two seconds and is returned to the caller.
      rb.velocity=GetComponent<Rigidbody>().velocity;

       destroyed = true;

        gameObject.SetActive(false);

        Destroy(demo,2f);

        return demo;
   }


   public void ResetCar()
   {
       // Respawns one unit above the last waypoint reached, facing along the track as set in
       // GetAllWayPoints.
       transform.position=wayPointsTrans[currentWayPoint].position+Vector3.up;
       transform.rotation=wayPointsTrans[currentWayPoint].rotation;
       destroyed = false;
        gameObject.SetActive(true);
   }

   float currentLapTime;

    public void Tick()
    {
        if (!isActive)
        return;

        // Lap time runs only while the car is active; OnTriggerEnter copies it to totalLapTime and
        // resets it at waypoint 0.
        currentLapTime+=Time.deltaTime;

    }

    public void FixedTick()
    {
        
    }
}
