/*
 * Turret that searches every half second for the nearest "Player"-tagged object within range. On
 * each unpaused frame it turns to face that target and fires an Arrow along a parabola at fireRate
 * shots per second. Pausing stops aiming and firing and disables the animator, but the repeating
 * search keeps running.
 */
using UnityEngine;

public class Tower : MonoBehaviour
{
	public float range;

	public float fireRate = 1f;
	public GameObject arrowPrefab;
	public Transform firePoint;
	public float heightParabola;
	public float velocityArrow;
	public float damage;

	LevelState levelState;

	Transform target;

	float fireCountDown;

	Animator animatorComponent;

	void Start ()
	{
		animatorComponent = GetComponent<Animator>();

		levelState = GameObject.Find("LevelState").GetComponent<LevelState> ();

		// Between searches the target may have been destroyed, and Unity's null check in Update
		// treats a destroyed object as null.
		InvokeRepeating ("UpdateTarget", 0f, 0.5f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (levelState != null && !levelState.gamePaused)
		{
			if (animatorComponent != null && !animatorComponent.enabled)
				animatorComponent.enabled = true;

			if (target == null)
				return;



			Vector3 dir = target.position - transform.position;
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

			transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

			if (fireCountDown <= 0f)
			{
				Shoot();
				// A fireRate of 2 gives a 0.5-second gap. The countdown is reduced in the same
				// frame right after the shot.
				fireCountDown = 1f / fireRate;
			}
			fireCountDown -= Time.deltaTime;
		}

		else if (animatorComponent != null && animatorComponent.enabled)
			animatorComponent.enabled = false;
	}

	void Shoot()
	{
		GameObject arrowObj = Instantiate(arrowPrefab, firePoint.position, firePoint.rotation);
		Arrow arrow = arrowObj.GetComponent<Arrow>();

		if (arrow != null) {
			arrow.setObjetives(firePoint.position, target, heightParabola, velocityArrow, damage);
		}
	}

	void UpdateTarget () 
	{
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Player");
		// The search starts at infinity so the first enemy always becomes the nearest. Range is
		// tested only after the loop, so if the nearest enemy is out of range the tower has no
		// target.
		float shortestDistance = Mathf.Infinity;
		GameObject nearestEnemy = null;
		// Detectar el enemigo mas cercano
		foreach(GameObject enemy in enemies)
		{
			float distanceToEnemy = Vector3.Distance(transform.position, enemy.transform.position);

			if (distanceToEnemy < shortestDistance)
			{
				shortestDistance = distanceToEnemy;
				nearestEnemy = enemy;
			}
		}

		if (nearestEnemy != null && shortestDistance <= range)
		{
			target = nearestEnemy.transform;
		}
		else
		{
			target = null;
		}
	}

	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.red;
		// Draws the range as a wire sphere in the editor when the tower is selected.
		Gizmos.DrawWireSphere(transform.position, range);
	}
}
