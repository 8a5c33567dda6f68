/*
 * Tower that fires CircleArrow projectiles at goblins inside its trigger and, when destroyed,
 * spawns a TowerSpawn one level higher on the same paths and awards beer. The trigger callbacks
 * keep the goblin list. Each unpaused frame drops destroyed entries, targets the first goblin when
 * no target is set, and fires once per attackCoolDown. SetStats scales sprite, hp, damage and beer
 * reward from the level.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Componente que controla a torre inimigas.
/// </summary>
public class CircleTower : Enemy
{
    public Sprite[] spritesTower;
    public int towerLevel = 1;
    public GameObject arrowPrefab;
    public Transform firePoint;
    public GameObject spawnTower;
    public Transform positionSpawn;
    List<Transform> goblins = new List<Transform>();
    public int beerAdware;
    public float amountHpLvl;
    public float amountDamageLvl;
    public float armorPenetration;
    public int amountBeerAdwareLvl;
    public float heightParabola;
    public float velocityArrow;
    /// <summary>
    /// Seconds since the last shot; it counts only while canAttack is false.
    /// </summary>
    float attackTimer;
    int maxLvl;
    GameObject towerSpawned;
    bool canAttack = true;
    public GameObject[] pathAttack;
    ShakeOject shakeComponent;
    private void Awake()
    {
        // The top level equals the number of tower sprites, so level N shows spritesTower[N-1].
        maxLvl = spritesTower.Length;
    }

    public void Start()
    {
        shakeComponent = GetComponent<ShakeOject>();
        animatorComponent = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        hpMax = hp;
    }

    /// <summary>
    /// aLevel must be at least 1. Per-level increments are added to the current values: level 3
    /// with amountHpLvl 50 adds 100 hp, and a second call adds them again.
    /// </summary>
    public void SetStats(int aLevel)
    {
        if (aLevel <= maxLvl)
        {
            towerLevel = aLevel;
        }
        else
        {
            towerLevel = maxLvl;
        }

        GetComponent<SpriteRenderer>().sprite = spritesTower[towerLevel - 1];
        hp += (towerLevel - 1) * amountHpLvl;
        damage += (towerLevel - 1) * amountDamageLvl;
        beerAdware += (towerLevel - 1) * amountBeerAdwareLvl;
    }
    
    // Update is called once per frame
    private void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (animatorComponent != null && animatorComponent.enabled == false)
            {
                animatorComponent.enabled = true;
            }
            UpdateList();
            if (goblins != null)
            {
                Attack();
            }
        }
        else if (animatorComponent != null && animatorComponent.enabled == true)
        { 
            animatorComponent.enabled = false;
        }
    }

    void UpdateList()
    {
        for (int i = goblins.Count - 1; i >= 0; i--)
        {
            if(goblins[i] == null)
            {
                goblins.Remove(goblins[i]);
            }
        }
    }

    void Attack()
    {
        if (!canAttack)
        {
            attackTimer += Time.deltaTime;
            // With attackCoolDown 1.5 at 60 frames per second, the next shot comes about 90 frames
            // after the last.
            if (attackTimer >= attackCoolDown)
            {
                canAttack = true;
                attackTimer = 0;
            }
        }
        
        // The target is the oldest goblin still listed. It is cleared whenever any goblin leaves
        // the trigger or the target is destroyed.
        if (target == null && goblins.Count>0)
        {
            AttackTarget(goblins[0]);
        }

        if (target != null && canAttack)
        {
            Shoot();           
            canAttack = false;
        }
    }

    void Shoot()
    {
        Vector3 difference = target.transform.position - transform.position;
        float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        // The spawn rotation faces the target; CircleArrow sets its own rotation from its first
        // update on.
        GameObject arrowObj = Instantiate(arrowPrefab, firePoint.position, Quaternion.AngleAxis(rotationZ, Vector3.forward));
        CircleArrow arrow = arrowObj.GetComponent<CircleArrow>();
        
        if (arrow != null)
        {
            // The fire point transform itself is passed, not its position, so the arc's start
            // follows it while both exist.
            arrow.setObjetives(firePoint.transform, target.transform, heightParabola, velocityArrow, damage, armorPenetration);
        }
    }

    public override void Hit(float aDamage)
    {
        if (shakeComponent && !shakeComponent.isShaking())
        {
            shakeComponent.Shake();
        }

        if (defence == 0)
        {
            hp -= aDamage;
        }
        else
        {
            // Defence is the percentage blocked: defence 25 turns a 20-point hit into 15.
            hp -= aDamage - (aDamage * defence / 100);
        }
        
        if (hp <= 0)
        {
            // Several hits can land before the delayed Destroy; the towerSpawned check keeps the
            // spawn and the beer award to one.
            if (towerSpawned == null)
            {
                towerSpawned = Instantiate(spawnTower, positionSpawn.position, Quaternion.identity);
                towerSpawned.GetComponent<TowerSpawn>().SetLevelTower(towerLevel+1, pathAttack);
                LevelState.AddBeer(beerAdware);
            }
            Destroy(this.gameObject);

        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            goblins.Add(collision.transform);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            goblins.Remove(collision.transform);
            // Any goblin leaving clears the target, so Attack picks goblins[0] again next frame.
            target = null;
        }
    }
}
