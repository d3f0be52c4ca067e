/*
 * Drives a reusable rocket projectile. Fire resets its velocity, spin, target, position, heading
 * and life timer, and Update steers and thrusts it each frame. Explode places a pooled explosion
 * and deactivates the rocket. It explodes when its lifetime runs out, on any collision unless
 * allowCollision is set, or when a strike is reported to it.
 */
using UnityEngine;

public class RocketBehaviour : MonoBehaviour
{

    private float lifeTimer;
    public float aliveTime = 10f;

    private Vector3 direction;
    public float rotationSpeed = 1f;
    public float speed = 5f;
    public float horizontalSpeed = 1f;
    public bool isTargetSeeking = false;
    public bool useGravity = false;
    public bool allowCollision = false;

    StrikeBox strikeBox;

    public GameObject explosionPrefab;
    public GameObjectPoolHandle explosionPool;

    internal GameObject target;
    internal GameObject shooter;


    /// <summary>
    /// useGravity is read only here, once, so changing it after Awake does not send the gravity
    /// message.
    /// </summary>
    void Awake()
    {
        if (useGravity)
        {
            MessageSystem.Broadcast("EnterGravityKeep", gameObject, true, false, true);
        }
        explosionPool = GameObjectPool.SetUpPool(explosionPrefab);
    }

    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        if (isTargetSeeking && target != null)
        {
            // Turns transform.up toward the target by at most rotationSpeed degrees per second; at
            // 90 and 60 fps that is 1.5 degrees a frame. LookRotation keeps the forward axis, so
            // the rocket turns only within its own plane.
            Vector3 newVelocity = Vector3.RotateTowards(transform.up, target.transform.position - transform.position, Mathf.Deg2Rad * rotationSpeed * Time.deltaTime, 0);
            transform.rotation = Quaternion.LookRotation(transform.forward, newVelocity);
        }

        // Sideways speed is cut by horizontalSpeed times its value per second, for example 2% a
        // frame at horizontalSpeed 1 and a 0.02 s frame. Forward speed grows by speed per second.
        float hSpeed = Vector3.Dot(transform.right, GetComponent<Rigidbody>().velocity);
        GetComponent<Rigidbody>().AddForce(transform.up * speed * Time.deltaTime, ForceMode.VelocityChange);
        GetComponent<Rigidbody>().AddForce(transform.right * -hSpeed * horizontalSpeed * Time.deltaTime, ForceMode.VelocityChange);

        lifeTimer += Time.deltaTime;
        if (lifeTimer > aliveTime)
        {
            lifeTimer = 0;
            Explode();
        }
    }


    void Explode()
    {


        GameObject e = explosionPool.Generate();
        e.transform.position = transform.position;
        target = null;
        this.shooter = null;
        gameObject.SetActive(false);

    }


    void OnCollisionEnter()
    {
        if (!allowCollision)
        {
            Explode();

        }
    }

    void StrikeOccurred(DamageResult hit)
    {
        // The shooter is null when the short Fire overload was used, so the message is only
        // forwarded when a shooter is set.
        if (shooter != null)
            shooter.SendMessage("StrikeOccurred", hit, SendMessageOptions.DontRequireReceiver);
        Explode();
    }
    public void Fire(GameObject newTarget, Vector3 fireVector, Vector3 startPosition)
    {
        Fire(newTarget, fireVector, startPosition, Vector3.zero, null);
    }
    public void Fire(GameObject newTarget, Vector3 fireVector, Vector3 startPosition, Vector3 initialVelocity, GameObject shooter)
    {
        GetComponent<Rigidbody>().velocity = initialVelocity;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        target = newTarget;
        direction = fireVector;
        transform.position = startPosition;
        transform.rotation = Quaternion.LookRotation(transform.forward, direction);
        this.shooter = shooter;
        lifeTimer = 0;
    }
}
