/*
 * Tower enemy that collects "Player"-tagged colliders entering its trigger and shoots a GodArrow
 * at its current target each time its attack cooldown runs out. When its hp falls to zero, it
 * spawns a TowerSpawn set one level higher with the same attack paths and adds its beer reward.
 * Update handles cooldown, list pruning and attacking only while the level is unpaused, and
 * switches the animator off while paused. SetStats picks the sprite and adds per-level bonuses,
 * including a shorter cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class SquareTower : Enemy
{
    public Sprite[] spritesTower;
    public GameObject arrowPrefab;
    public Transform firePoint;

    public GameObject spawnTower;
    public Transform positionSpawn;
    public int beerAdware;

    public float amountHpLvl;
    public float amountDamageLvl;
    public float amountCdAttackLvl;
    public int amountBeerAdwareLvl;

    public float velocityArrow;

    public int towerLevel = 1;

    private float attackTimer;
    private List<Transform> goblins = new List<Transform>();

    private bool canAttack = true;

    // Stats
    GameObject towerSpawned;
    int maxLvl;
    public GameObject[] pathAttack;

	ShakeOject shake;

	private void Awake()
    {
        // Awake runs on instantiation, so maxLvl is ready before any caller reaches SetStats.
        maxLvl = spritesTower.Length;
    }

    // Use this for initialization
    void Start()
    {
		shake = GetComponent<ShakeOject>();

		animatorComponent = GetComponent<Animator>();

        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        hpMax = hp;
    }

    // Update is called once per frame
    void Update()
    {

        if (levelState != null && !levelState.gamePaused)
        {
            CdAttack();
            if (animatorComponent != null && !animatorComponent.enabled)
                animatorComponent.enabled = true;

            UpdateList();
            if (goblins != null)
                Attack();
        }

        else if( animatorComponent != null && animatorComponent.enabled)
            animatorComponent.enabled = false;

    }
    
	// Set tower stats lvl
    public void SetStats(int aLevel)
    {

        // Capping the level at the sprite count keeps spritesTower[towerLevel - 1] in range at the
        // top level.
        if (aLevel <= maxLvl)
            towerLevel = aLevel;
        else
            towerLevel = maxLvl;

        GetComponent<SpriteRenderer>().sprite = spritesTower[towerLevel - 1];

        hp += (towerLevel - 1) * amountHpLvl;

        damage += (towerLevel - 1) * amountDamageLvl;

        // The cooldown shrinks with each level. A base of 2 with amountCdAttackLvl 0.3 gives 2 −
        // 0.9 = 1.1 seconds at level 4.
        attackCoolDown -= (towerLevel - 1) * amountCdAttackLvl;

        beerAdware += (towerLevel - 1) * amountBeerAdwareLvl;
    }

    // Update and delete die goblins
    private void UpdateList()
    {

        // Only destroyed entries are pruned here. A goblin tagged Die stays listed, and the Die
        // check in Attack keeps the tower from firing at it.
        for (int i = goblins.Count - 1; i >= 0; i--)
        {
            if (goblins[i] == null)
                goblins.Remove(goblins[i]);
        }
    }

    // Choose target
    private void Attack()
    {
        if (target == null || target.tag == "Die")
        {
            if (goblins.Count > 0)
            {

                AttackTarget(goblins[0]);
            }

        }

        if (target != null && target.tag != "Die" && canAttack)
        {
            Shoot();
            canAttack = false;
        }
    }

    // Calculate cool down attack
    private void CdAttack()
    {
        if (!canAttack)
        {
            attackTimer += Time.deltaTime;
            // The timer only runs while a shot is pending, so after an idle period the first shot
            // at a new target comes at once.
            if (attackTimer >= attackCoolDown)
            {
                canAttack = true;
                attackTimer = 0f;
            }
        }
    }

    // Start attack
    void Shoot()
    {
        
        Vector3 dir = target.transform.position - transform.position;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // The arrow starts at firePoint, rotated by the angle from the tower's centre to the
        // target.
        GameObject arrowObj = Instantiate(arrowPrefab, firePoint.position, Quaternion.AngleAxis(angle, Vector3.forward));
        GodArrow arrow = arrowObj.GetComponent<GodArrow>();
        if (arrow != null)
            arrow.setTarget(target, velocityArrow, damage);

    }

    // Hit tower
    public override void Hit(float aDamage)
    {
		if (shake != null) 
		{
			if (!shake.isShaking ()) 
			{
				shake.Shake ();
			}
		}

		// defence is a percentage: 25 defence against 80 damage removes 80 − 20 = 60 hp.
		if (defence == 0f)
			hp -= aDamage;
		else
			hp -= aDamage - (aDamage * defence / 100f);

        // Destroy
        if (hp <= 0)
        {
            // Instentative new tower spawn
            if (towerSpawned == null)
            {
                // The null check stops a second lethal hit in the same frame from spawning or
                // paying twice, because Destroy only takes effect at the end of the frame.
                towerSpawned = Instantiate(spawnTower, positionSpawn.position, Quaternion.identity);
                // Set the level next to spawn
                towerSpawned.GetComponent<TowerSpawn>().SetLevelTower(towerLevel + 1, pathAttack);

                LevelState.AddBeer(beerAdware);
            }
            // Destroye the tower
            Destroy(gameObject);
        }
    }

    // Check enemies in his trigger
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
            goblins.Add(collision.transform);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            goblins.Remove(collision.transform);
            // target is cleared when any goblin leaves, so the next Attack re-targets goblins[0].
            target = null;
        }
    }
}
