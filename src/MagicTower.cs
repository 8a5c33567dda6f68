/*
 * Tower enemy that tracks "Player"-tagged colliders inside its trigger, fires a MagicArrow at its
 * target whenever its cooldown allows, and on death spawns a TowerSpawn one level higher and
 * awards beer. Update runs the cooldown, list cleanup and attack only while the level is unpaused,
 * and disables the animator while paused. SetStats scales sprite, hp, damage and reward by level
 * and clamps against maxLvl, which Awake sets from the sprite count.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicTower : Enemy
{
    private List<Transform> goblins = new List<Transform>();
    public int towerLevel = 1;

    public float velocitySpell;
    public GameObject arrowPrefab;
    public Transform firePoint;

    public GameObject spawnTower;
    public Transform positionSpawn;
    public int beerAdware;

    public Sprite[] spritesTower;
    public float amountHpLvl;
    public float amountDamageLvl;
    public int amountBeerAdwareLvl;

    private float attackTimer;
    private Animator anim;

    private bool canAttack = true;
    private GameObject barHp;
    public GameObject fallParticle;
    public GameObject[] pathAttack;

    // Main stats
    int maxLvl;
    GameObject towerSpawned;

    bool setSprite;

	ShakeOject shake;

    void Start() 
    {
        shake = GetComponent<ShakeOject>();

        animatorComponent = GetComponent<Animator>();

        // The health bar is taken as the fourth child. Hit uses a child count of 4 to tell whether
        // the bar is still attached.
        barHp = transform.GetChild(3).gameObject;

        anim = GetComponentInChildren<Animator>();

		levelState = GameObject.Find("LevelState").GetComponent<LevelState> ();

        // hpMax is read from hp at Start, so any hp bonus applied before Start is counted in it.
        hpMax = hp;
    }

    private void Awake()
    {
        maxLvl = spritesTower.Length;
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

        else if (animatorComponent != null && animatorComponent.enabled)
            animatorComponent.enabled = false;

    }

    private void UpdateList()
    {

        // Walking back from the end, a removal shifts no entry still to be checked, so the list
        // is clean in one pass.
        for (int i = goblins.Count - 1; i >= 0; i--)
        {
            // Both destroyed entries and goblins tagged Die are pruned, so goblins[0] in Attack is
            // a live candidate.
            if (goblins[i] == null || goblins[i].tag == "Die")
                goblins.Remove(goblins[i]);
        }
    }

    private void Attack()
    {
        // When the target is gone or dead, the oldest goblin still in the list is handed to
        // AttackTarget, and the check below then decides whether to fire.
        if (target == null || target.tag == "Die")
        {
            if (goblins.Count > 0)
            {

                AttackTarget(goblins[0]);

            }
        }

        // Firing clears canAttack, and CdAttack restores it after attackCoolDown seconds. With a
        // 1.5-second cooldown at 60 fps, the tower fires about every 90 frames.
        if (target != null && target.tag != "Die" && canAttack)
        {
            Shoot();
            canAttack = false;
        }
    }

    private void CdAttack()
    {
        if (!canAttack)
        {
            attackTimer += Time.deltaTime;
            if (attackTimer >= attackCoolDown)
            {
                canAttack = true;
                attackTimer = 0f;
            }
        }
    }

    // Attack animation
    void Shoot()
    {
        
        anim.SetBool("Shoot", true);

        // The angle is measured from the tower's centre to the target, although the arrow leaves
        // from firePoint.
        Vector3 dir = target.transform.position - transform.position;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        GameObject arrowObj = Instantiate(arrowPrefab, firePoint.position, Quaternion.AngleAxis(angle, Vector3.forward));
        MagicArrow arrow = arrowObj.GetComponent<MagicArrow>();
        if (arrow != null)
            arrow.setTarget(target.transform, velocitySpell, damage);

    }

    // Check if is in all posible arrow streets
    public bool IsInPath(GameObject aPath)
    {
        // Entries are compared by object identity, and an empty pathAttack returns false.
        for (int i = 0; i < pathAttack.Length; i++)
        {
            if (pathAttack[i].gameObject == aPath.gameObject)
                return true;
        }

        return false;
    }

    // Hit the tower
    public override void Hit(float aDamage)
    {
        if (shake != null)
        {
            if (!shake.isShaking())
            {
                // On a hit that starts a new shake, the bar is detached if it is still a child, so
                // it no longer follows the tower's transform while it shakes.
                if (transform.childCount == 4)
                    barHp.transform.parent = null;

                shake.Shake();
            }
        }

        // defence is a percentage: 20 defence against 50 damage removes 50 − 10 = 40 hp.
        if (defence == 0f)
            hp -= aDamage;
        else
            hp -= aDamage - (aDamage * defence / 100f);
        // Destroy the tower
        if (hp <= 0)
        {
            // Instantative the new tower spawn
            if (towerSpawned == null)
            {
                // The null check stops a second lethal hit in the same frame from spawning or
                // paying twice, since Destroy only takes effect at the end of the frame.
                towerSpawned = Instantiate(spawnTower, positionSpawn.position, Quaternion.identity);
                // Establish tower level to tower spawn
                towerSpawned.GetComponent<TowerSpawn>().SetLevelTower(towerLevel + 1, pathAttack);

                LevelState.AddBeer(beerAdware);
            }

            // Destroy bar hp and the tower
            Destroy(barHp);
            Destroy(gameObject);
        }
    }

    // Update stat towers
    public void SetStats(int aLevel, GameObject[] aPathAttack)
    {
        // Levels above the sprite count are clamped, so level 7 with 5 sprites becomes 5 and the
        // sprite index stays in range.
        if (aLevel <= maxLvl)
            towerLevel = aLevel;
        else
            towerLevel = maxLvl;

        pathAttack = aPathAttack;
        Debug.Log(towerLevel);

        GetComponent<SpriteRenderer>().sprite = spritesTower[towerLevel - 1];

        // Each level above 1 adds to the base values. For example, level 3 with amountHpLvl 50
        // adds 100 hp.
        hp += (towerLevel - 1) * amountHpLvl;

        damage += (towerLevel - 1) * amountDamageLvl;

        beerAdware += (towerLevel - 1) * amountBeerAdwareLvl;
    }

    public void StartFallParticle()
    {
        // Detaching the particle first keeps it alive when the tower object is destroyed, because
        // destroying a parent also destroys its children.
        fallParticle.transform.parent = null;

        fallParticle.SetActive(true);
    }

    // Check enemies in his trigger
	void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
            goblins.Add(collision.transform);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            goblins.Remove(collision.transform);
            // target is cleared whenever any goblin leaves, even one other than the target, so
            // Attack picks goblins[0] on the next frame.
            target = null;
        }
    }
}
