/*
 * Arrow tower that fights goblins, the colliders tagged "Player" that enter its trigger. Each
 * unpaused frame, Update ticks the shot cooldown, swaps in a damaged sprite by remaining hp, drops
 * dead or destroyed goblins from its list, and lets Attack pick a target and fire through Shoot.
 * Hit lowers hp after defence. At zero hp, or on a won level, the tower is tagged "Die" and its
 * level-specific animator starts. DestroyTower pays out beer, may raise a build site and removes
 * the tower. TowerSpawn calls SetStats right after instantiating it, once Awake has already
 * applied the prefab's level.
 */
using System.Collections.Generic;
using UnityEngine;

public class FirstEnemy : Enemy
{

    /// <summary>
    /// One sprite per level; its length becomes maxLvl, so levels run from 1 to
    /// spritesTower.Length.
    /// </summary>
    public Sprite[] spritesTower;
    public Sprite[] spriteTowerForBuildEstructure;
    public GameObject arrowPrefab;
    public Transform firePoint;
    /// <summary>
    /// Goblins currently inside the trigger, in entry order; SelectTarget falls back to the first
    /// one.
    /// </summary>
    List<Transform> goblins = new List<Transform>();
    bool canAttack = true;
    public GameObject spawnTower;
    public Transform positionSpawn;
    public int beerAdware;
    float attackTimer;
    int maxLvl;

    public int towerLevel = 1;
    public float amountHpLvl;
    public float amountDamageLvl;
    public float heightParabola;
    public float velocityArrow;
    public int amountBeerAdwareLvl;
    GameObject towerSpawned;
    SpriteRenderer spriteRendererComponent;
    /// <summary>
    /// Three damage sprites per level, indexed 3 * (towerLevel - 1) plus 0, 1 or 2 for the 75%, 50%
    /// and 25% hp bands.
    /// </summary>
    public Sprite[] spritesDestroy;
    ShakeOject shakeComponent;
    GameObject barHp;
    EventManager eventManager;
    AudioManager audioManager;

    public GameObject fallParticle;
    public GameObject fallParticle2;
    
    public GameObject[] pathAttack;

    private void Awake()
    {
        maxLvl = spritesTower.Length;
        // The hp bar is taken as the fourth child; Hit may later detach it, so it is kept in a
        // field and destroyed on its own in DestroyTower.
        barHp = transform.GetChild(3).gameObject;
        spriteRendererComponent = GetComponent<SpriteRenderer>();
        spriteRendererComponent.sprite = spritesTower[towerLevel - 1];
        // Each level above 1 adds one step of hp, damage and beer reward; at towerLevel 3 with
        // amountHpLvl 10, hp grows by 20.
        hp += ((towerLevel -1) * amountHpLvl);
        damage += ((towerLevel - 1) * amountDamageLvl);
        beerAdware += ((towerLevel - 1) * amountBeerAdwareLvl);
    }

    // Start is called before the first frame update
    void Start()
    {
        animatorComponent = GetComponent<Animator>();
        shakeComponent = GetComponent<ShakeOject>();
        // Found here too, as a tower a site raises may shoot a goblin in range before its first LateUpdate.
        audioManager = FindObjectOfType<AudioManager>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // hpMax is read after the level bonuses, so the damage sprite thresholds scale with the
        // levelled hp.
        hpMax = hp;
    }

    private void LateUpdate()
    {
        if (eventManager == null)
        {
            // DestroyTower needs this reference to count destroyed towers, so the lookup is
            // retried until it succeeds.
            eventManager = GameObject.Find("EventManager").GetComponent<EventManager>();
        }
        if (audioManager == null)
        {
            audioManager = FindObjectOfType<AudioManager>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (levelState.GetWinConditionState())
            {
                // Winning the level puts the tower into its dying state and plays the animation
                // for its current level.
                tag = "Die";
                animatorComponent.SetInteger("Lvl", towerLevel);
                animatorComponent.enabled = true;
            }
            CdAttack();

            // Worked case: with hpMax 100 at level 2, hp 60 falls in the 50–75% band and shows
            // spritesDestroy[3]; hp 40 shows [4] and hp 20 shows [5]. Above 75% the sprite is left
            // unchanged.
            if (hp <= hpMax * 0.75f && hp > hpMax * 0.5f)
            {
                spriteRendererComponent.sprite = spritesDestroy[3 * (towerLevel - 1)];
            }
            if (hp <= hpMax * 0.5f && hp > hpMax * 0.25f)
            {
                spriteRendererComponent.sprite = spritesDestroy[1 + (3 * (towerLevel -1))];
            }
            if (hp <= hpMax * 0.25f)
            {
                spriteRendererComponent.sprite = spritesDestroy[2 + (3 * (towerLevel - 1))];
            }

            // Pruning runs before Attack so SelectTarget never returns a goblin already tagged
            // "Die" or destroyed.
            UpdateList();
            if (goblins != null)
            {
                Attack();
            }
        }
        else if (animatorComponent != null && animatorComponent.enabled)
        {
            animatorComponent.enabled = false;
        }
    }

    public bool IsInPath(GameObject aPath)
    {
        for (int i = 0; i < pathAttack.Length; i++)
        {
            if (pathAttack[i].gameObject == aPath.transform.parent.gameObject)
            {
                return true;
            }
        }
        return false;
    }


    void UpdateList()
    {
        // Walks backwards so removing an entry does not shift the indices still to be visited.
        for (int i = goblins.Count - 1; i >= 0; i--)
        {
            if (goblins[i] == null || goblins[i].tag == "Die")
            {
                goblins.Remove(goblins[i]);
            }
        }
    }

    /// <summary>
    /// Clamps the level to maxLvl (asking for 5 with three sprites gives 3), stores the attack
    /// paths, shows that level's sprite and adds the per-level bonus on top of the current stats.
    /// </summary>
    public void SetStats(int aLevel, GameObject[] aPathAttack)
    {
        if (aLevel <= maxLvl)
        {
            towerLevel = aLevel;
        }
        else
        {
            towerLevel = maxLvl;
        }

        pathAttack = aPathAttack;
        spriteRendererComponent.sprite = spritesTower[towerLevel - 1];
        hp += ((towerLevel - 1) * amountHpLvl);
        damage += ((towerLevel - 1) * amountDamageLvl);
        beerAdware += ((towerLevel - 1) * amountBeerAdwareLvl);
    }



    void Attack()
    {
        // With no live target, a goblin is chosen as soon as any is in range.
        if (target == null || target.tag == "Die")
        {
            if (goblins.Count > 0)
            {
                AttackTarget(SelectTarget());
            }
        }

        if (target != null && target.tag != "Die" && transform.tag != "Die")
        {
            // Selection repeats every frame, so a shielder entering range takes over from the
            // current target.
            AttackTarget(SelectTarget());
            // Only one arrow leaves per cooldown; CdAttack sets canAttack back after
            // attackCoolDown seconds.
            if (canAttack)
            {
                Shoot();
                canAttack = false;
            }
        }
    }

    void CdAttack()
    {
        if (!canAttack)
        {
            // Time accumulates only while a shot is pending; with attackCoolDown 1.5 at 60 fps the
            // tower fires about every 90 frames.
            attackTimer += Time.deltaTime;
            if (attackTimer >= attackCoolDown)
            {
                canAttack = true;
                attackTimer = 0;
            }
        }
    }

    void Shoot()
    {
        if (transform.tag != "Die")
        {
            Vector3 distance = target.transform.position - transform.position;
            // Aims the arrow from tower to target; a target straight above gives 90 degrees about
            // the z axis.
            float rot = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg;
            GameObject projectile = Instantiate(arrowPrefab, firePoint.position, Quaternion.AngleAxis(rot, Vector3.forward));
            
            Arrow projectileCs = projectile.GetComponent<Arrow>();
            if (projectileCs != null)
            {
                // Set the target and parameters needed
                projectileCs.setObjetives(firePoint.transform.position, target.transform, heightParabola, velocityArrow, damage);
                
                //Sound.
                audioManager.PlayFx("Arrow_01");
            }
        }
    }

    public override void Hit(float aDamage)
    {
        if (shakeComponent)
        {
            if (!shakeComponent.isShaking())
            {
                // Four children means the hp bar is still attached. Unparenting it keeps the bar
                // from moving with the shake, and the child count drops, so this runs only once.
                if (transform.childCount == 4)
                {
                    barHp.transform.parent = null;
                }
                shakeComponent.Shake();
            }
        }
        if (defence == 0)
        {
            hp -= aDamage;
        }
        else
        {
            // defence is a percentage: 20 damage against defence 25 removes 20 - 500 / 100 = 15
            // hp.
            hp -= (aDamage - (aDamage * defence) / 100);
        }

        if (hp <= 0)
        {
            tag = "Die";
            animatorComponent.SetInteger("Lvl", towerLevel);
            animatorComponent.enabled = true;
        }
    }

    public void StartFallParticle()
    {
        // The particles are unparented so they outlive the tower when Destroy removes it and its
        // children.
        fallParticle.transform.parent = null;
        fallParticle.SetActive(true);
        fallParticle2.transform.parent = null;
        fallParticle2.SetActive(true);
    }


    public void DestroyTower()
    {
        // The towerSpawned check stops a second build site if this runs again before the tower is
        // gone.
        if (towerSpawned == null)
        {
            // Only prefabs tagged "BuildEstructure" are raised, and only those count toward
            // totalTowerDestroy.
            if (spawnTower != null && spawnTower.tag == "BuildEstructure")
            {
                towerSpawned = Instantiate(spawnTower, positionSpawn.position, Quaternion.identity);
                // This variant gets no level sprite; any other shows the sprite matching this
                // tower's level.
                if (spawnTower.name != "BuildEstructureWithoutHammer")
                {
                    towerSpawned.GetComponent<BuildEstructure>().SetSprite(spriteTowerForBuildEstructure[towerLevel - 1]);
                }
                eventManager.totalTowerDestroy++;
            }
        }

        LevelState.AddBeer(beerAdware);
        Destroy(barHp);
        Destroy(gameObject);
    }

    Transform SelectTarget()
    {
        // A goblin carrying a HabilityShielder is preferred; otherwise the earliest to enter is
        // used. The list must not be empty.
        for (int i = 0; i < goblins.Count; i++)
        {
            if (goblins[i].GetComponent<HabilityShielder>())
            {
                return goblins[i];
            }
        }
        return goblins[0];
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            goblins.Add(collision.transform);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            goblins.Remove(collision.transform);
            // The target is cleared whichever goblin left, so Attack reselects from the remaining
            // ones on the next frame.
            target = null;
        }
    }
}
