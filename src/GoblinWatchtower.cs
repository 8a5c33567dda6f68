using UnityEngine;
/// <summary>
/// Performs the functionality of the watchtower structure
/// </summary>
public class GoblinWatchtower : GoblinStructure
{
    /// <summary>
    /// Found by the scene object name "LevelState" in Start; while it is null or the game is
    /// paused, the tower neither counts down nor shoots.
    /// </summary>
    internal LevelState levelState;
    internal Animator animatorComponent;

    internal bool attacking;
    internal Transform target;
    private float attackTimer;
    public GameObject arrowPrefab;
    public Transform firePoint;
    private System.Collections.Generic.List<Transform> enemies = new System.Collections.Generic.List<Transform>();
    private AudioManager audioManager;
    private bool canAttack = true;
    public float heightParabola;

    private void Start()
    {
        animatorComponent = GetComponent<Animator>();
        // Found here too, as a warrior already in range is shot before the first LateUpdate.
        audioManager = FindObjectOfType<AudioManager>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // Upgrade tiers are cumulative: tier 3 gets the damage, hp and cooldown changes together.
        // Below tier 1 the inherited values stand.
        if (GameController.gameController.watchtowerUpgrades >= 1)
        {
            damage = 25f;
        }
        if (GameController.gameController.watchtowerUpgrades >= 2)
        {
            hp = 300f;
        }
        if (GameController.gameController.watchtowerUpgrades >= 3)
        {
            attackCoolDown = 0.5f;
        }

        // hpMax is taken after the hp upgrade so a tier 2 tower starts at full health of 300.
        hpMax = hp;
    }
    private void LateUpdate()
    {
        // The AudioManager is looked up again every frame until one exists, since it may not be
        // found when this tower starts.
        if (audioManager == null)
        {
            audioManager = FindObjectOfType<AudioManager>();
        }
    }
    private void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            // Animation is frozen by disabling the Animator while paused and turned back on here.
            if (animatorComponent != null && !animatorComponent.enabled)
            {
                animatorComponent.enabled = true;
            }
            // The cooldown advances before the target check, so a shot can fire on the same frame
            // canAttack turns true.
            CdAttack();
            UpdateList();
            if (enemies != null)
            {
                Attack();
            }
        }
        else
        {
            if (animatorComponent != null && animatorComponent.enabled)
            {
                animatorComponent.enabled = false;
            }
        }
    }
    private void UpdateList()
    {
        // Walking back from the end, a removal shifts no entry still to be checked, so the list
        // is clean in one pass.
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            if (enemies[i] == null || enemies[i].tag == "Die")
            {
                enemies.Remove(enemies[i]);
            }
        }
    }
    /// <summary>
    /// Performs the attack of the tower to the nearest enemies
    /// </summary>
    private void Attack()
    {

        // With no live target, the tower takes the oldest enemy still in range, enemies[0], not
        // the nearest.
        if (target == null || target.tag == "Die")
        {
            if (enemies.Count > 0)
            {
                AttackTarget(enemies[0]);
            }
        }
        // canAttack drops after each shot, so the fire rate is one arrow per attackCoolDown
        // seconds, e.g. 2 per second at tier 3's 0.5.
        if (target != null && target.tag != "Die" && transform.tag != "Die" && canAttack)
        {
            Shoot();
            canAttack = false;
        }
    }
    /// <summary>
    /// Attack countdown control
    /// </summary>
    private void CdAttack()
    {
        if (!canAttack)
        {
            attackTimer += Time.deltaTime;
            if (attackTimer >= attackCoolDown)
            {
                canAttack = true;
                attackTimer = 0;
            }
        }
    }
    private void Shoot()
    {
        if (transform.tag != "Die")
        {
            Vector3 direction = target.transform.position - this.transform.position;
            // Angle in degrees from the tower to the target, so the arrow spawns facing it; e.g. a
            // target straight above gives 90.
            float z = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            GameObject arrow = Instantiate(arrowPrefab, firePoint.position, Quaternion.AngleAxis(z, Vector3.forward));
            Arrow arrowLogica = arrow.GetComponent<Arrow>();
            if (arrowLogica != null)
            {
                arrowLogica.setObjetives(firePoint.transform.position, target.transform, heightParabola, velocityArrow, damage);
                // The sound plays only when the prefab carries an Arrow component.
                audioManager.PlayFx("Arrow_01");
            }
        }
    }
    /// <summary>
    /// Set a enemy for attacking and set the attacking to true
    /// </summary>
    /// <param name="aTarget">The target to be attacked</param>
    public void AttackTarget(Transform aTarget)
    {
        target = aTarget;
        attacking = true;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "StopGoblinMove")
        {
            // Only enemies that are not Basic are tracked, keyed by the parent of their
            // "StopGoblinMove" collider.
            if (collision.GetComponentInParent<Enemy>().typeEnemy != Enemy.TypeEnemy.Basic)
            {
                enemies.Add(collision.transform.parent);
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.name == "StopGoblinMove")
        {
            if (collision.GetComponentInParent<Enemy>().typeEnemy != Enemy.TypeEnemy.Basic)
            {
                enemies.Remove(collision.transform.parent);
                // Any tracked enemy leaving clears the target, even if it was not the one being
                // shot; Attack then picks enemies[0] again.
                target = null;
            }
        }
    }
}
