/*
 * Pooled enemy bullet that deactivates itself, leaving an optional vanish effect, when it goes off
 * screen, outlives aliveTime, collides, or learns its strike did damage. Its Update replaces the
 * base one without calling it, so no invincibility, flash or off-screen checks run. OnEnable
 * clears the timer and motion for each reuse, while the gravity broadcast in Start happens once
 * per object.
 */
using UnityEngine;

public class MachineBulletBehaviour : EntityBase 
{
	public bool useGravity;
	public float aliveTime = 10;
	private float lifeTimer;
	public GameObject vanishPrefab;
	public GameObjectPoolHandle vanishPool;

	protected override void Awake()
	{
		base.Awake();
		if(vanishPrefab)
		{
			vanishPool = GameObjectPool.SetUpPool(vanishPrefab);
		}
	}
	
	
	private void Start()
	{
		if(useGravity)
		{
			MessageSystem.Broadcast("EnterGravityKeep",gameObject,true,false,true);
		}
	}
	
	private void OnEnable()
	{
		lifeTimer = 0;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
	}
	
	private void OnDisable()
	{

	}

	protected override void OnBecameInvisible()
	{
		ReturnToPool();
	}
	
	
	protected override void Update()
	{
		lifeTimer += Time.deltaTime;
		if(lifeTimer > aliveTime)
		{
			lifeTimer = 0;
			ReturnToPool();
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		ReturnToPool();
	}

	private void StrikeOccurred(DamageResult hit)
	{
		if(hit.didDamage)
		{
			ReturnToPool();
		}
	}

	private void ReturnToPool()
	{
		if(vanishPool != null)
		{
			GameObject vanish = vanishPool.Generate();
			vanish.transform.position = transform.position;
		}
		gameObject.SetActive(false);
	}
}
