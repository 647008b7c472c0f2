using UnityEngine;

/// <summary>
/// Base for collectible world objects. Subclasses decide what touching one does. Movement homes in
/// on a target or drifts.
/// </summary>
public abstract class Pickup : MonoBehaviour
{
    //The object that the pickup was spawned from
    public GameObject OriginalSource;

    //Whether the pickup was picked already
    [SerializeField]
    public bool Picked;

    //The sound played when the pickup is picked up
    public AudioClip PickUpSound;

    //The initial acceleration for the pickup's falloff
    [SerializeField]
    private float _SlidingSpeed = 15f;

    //The pickup's acceleration speed when following a target
    private float _Acceleration;

    //The pickup's current movement speed
    private float _Speed;

    //A reference to the pickup's target
    private Transform _Target;

    //Holds the direction the pickup was last moving into
    private Vector3 _LastDirection;

    #region Unity

    void Start()
    {
        // Reset at spawn, so a serialized true in the prefab never carries over.
        Picked = false;
    }

    void OnTriggerEnter(Collider other)
    {
        //Notify the inherited classes that the target is picked
        OnPicked(other);
    }

    #endregion

    #region Properties

    //A method implemented by an inherited class that gets called when
    //a world object has collided with this one.
    public abstract void OnPicked(Collider other);
    #endregion

    #region Public Functions

    //A method that sets a new follow target for the pickup
    public void SetTarget(Transform Target, float Acceleration)
    {
        _Target = Target;
        _Acceleration = Acceleration;
        // Each new target restarts at the base sliding speed, then accelerates.
        _Speed = _SlidingSpeed;
    }

    #endregion

    #region Unity

    //Set the pickup to follow either the target or move
    //in the cached direction.
    void Update()
    {
        if (_Target != null)
        {
            _LastDirection = (_Target.position - transform.position).normalized;
            // Homing is kept in the horizontal plane. The height never changes while following.
            _LastDirection.y = 0;
            transform.Translate(_LastDirection * _Speed * Time.deltaTime, Space.World);
            _Speed += _Acceleration * Time.deltaTime;
        }
        else
        {
            if (_Speed > 0.1f)
            {
                // Without a target, speed eases toward 0 along the last heading. Below 0.1 the
                // pickup switches to a constant backward drift.
                _Speed = Mathf.Lerp(_Speed, 0, Time.deltaTime);
                transform.Translate(_LastDirection * _Speed * Time.deltaTime, Space.World);
            }
            else if(_Target == null)
            {
                transform.Translate(Vector3.back * _SlidingSpeed * Time.deltaTime, Space.World);
            }
        }
    }
    #endregion
}
