/*
 * Adjusts a Goblin on the same object each unpaused frame based on gameController.vultureUpgrades
 * and the current target. Start applies the fixed upgrades (arrow defence from 2, base damage 35
 * from 3) and stores the resulting damage as initDamage. Update then rewrites
 * goblinComponent.damage depending on whether the target is a Basic enemy, sets the attack type
 * from the nearest enemy, and plays one of three sound clips once per run of Basic targets. At
 * upgrade 4, each time a Basic target is left, the goblin heals fully and gains a lasting damage
 * bonus.
 */
using UnityEngine;

public class Vulture : MonoBehaviour
{
    public Vector3 habilityPosition;
    float initVelocity;
    bool habilityActived;
    int defenceVsArrows;
    int initDefence;
    bool damageUp;
    bool defenceUp;

    float prevDamage;

    int prevDefence;

    float damageWithUpgrade;

    LevelState levelState;
    public SpriteRenderer abilityIcon;

    bool inPath;

    int defenceUpgrade;

    Goblin goblinComponent;

    AudioManager audioManager;

    Animator animatorComponent;

    bool audioPlayed;

    GameController gameController;

    float initDamage;

    bool enemyIsStructure;

    int damageAfterDestroy;

    void Start()
    {
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        animatorComponent = GetComponent<Animator>();
        goblinComponent = GetComponent<Goblin>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        prevDamage = GetComponent<Goblin>().damage;

        if(gameController.vultureUpgrades >= 2)
        {
            goblinComponent.defenceVsArrows = 60;
        }
        if(gameController.vultureUpgrades >= 3)
        {
            goblinComponent.damage = 35;
        }

        // Captured after the upgrades, so non-structure damage falls back to the upgraded base,
        // which is 35 from upgrade 3.
        initDamage = goblinComponent.damage;
    }

    private void Awake()
    {

        if(audioManager == null)
        {
            // Looked up in Awake so it is available before any Update tries to play a clip.
            audioManager = FindObjectOfType<AudioManager>();
        }

    }


    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (goblinComponent.nearEnemy != null)
            {
                if (goblinComponent.nearEnemy.GetComponent<FirstEnemy>())
                {
                    // Only FirstEnemy and MagicTower near enemies are checked against the route,
                    // using the parent of the path object; other enemies leave inPath unchanged.
                    inPath = goblinComponent.nearEnemy.GetComponent<FirstEnemy>().IsInPath(goblinComponent.pathObject.transform.parent.gameObject);
                }
                else if (goblinComponent.nearEnemy.GetComponent<MagicTower>())
                {
                    inPath = goblinComponent.nearEnemy.GetComponent<MagicTower>().IsInPath(goblinComponent.pathObject.transform.parent.gameObject);
                }
            }
            if (animatorComponent != null && !animatorComponent.enabled)
            {
                animatorComponent.enabled = true;
            }

            // Any target that is not a structure takes the plain damage below, even one that
            // follows a structure with no frame between.
            if(goblinComponent.enemyAttacking != null && goblinComponent.enemyAttacking.GetComponent<Enemy>().typeEnemy == Enemy.TypeEnemy.Basic)
            {
                int enemyType = goblinComponent.enemyAttacking.GetComponent<Enemy>().typeEnemy;
                // Against a structure (a Basic enemy) damage is 30 from upgrade 1 and 50 from
                // upgrade 3. At upgrade 4 it is 50 plus the bonus earned so far.
                if (enemyType == Enemy.TypeEnemy.Basic)
                {
                    enemyIsStructure = true;
                    // Below upgrade 1, this branch leaves damage at whatever value it already had.
                    if(gameController.vultureUpgrades >= 1)
                    {
                        goblinComponent.damage = 30;
                    }
                    if (gameController.vultureUpgrades >= 3)
                    {
                        goblinComponent.damage = 50;
                    }
                    if (gameController.vultureUpgrades == 4)
                    {
                        goblinComponent.damage = 50 + damageAfterDestroy;
                    }
                }
            }
            else
            {
                if (gameController.vultureUpgrades == 4)
                {
                    // enemyIsStructure records that the last target was Basic. The first frame
                    // whose target is missing or not Basic restores full hp and adds 5 to the
                    // bonus, once per such run. After two runs the bonus is 10, so damage is 45 on
                    // other targets and 60 on Basic ones.
                    if (enemyIsStructure)
                    {
                        goblinComponent.hp = goblinComponent.hpMax;
                        damageAfterDestroy += 5;
                        enemyIsStructure = false;
                    }

                    goblinComponent.damage = initDamage + damageAfterDestroy;
                }
                else
                {
                    goblinComponent.damage = initDamage;
                }
            }

            
                // A structure gives attack type 3, an arrow tower only when it covers this
                // vulture's path. Everything else gives type 2.
                if (goblinComponent.nearEnemy != null && goblinComponent.nearEnemy.GetComponent<Enemy>().typeEnemy == Enemy.TypeEnemy.Basic && (!goblinComponent.nearEnemy.GetComponent<FirstEnemy>() || goblinComponent.nearEnemy.GetComponent<FirstEnemy>().IsInPath(goblinComponent.pathObject)))
                {
                    goblinComponent.typeAttack = 3;
                }
                else
                {
                    goblinComponent.typeAttack = 2;
                }
            
            

            // audioPlayed lets a clip start once per run of Basic targets. It is cleared as soon
            // as there is no target or a non-Basic one, so the next Basic target can trigger a
            // clip again.
            if (goblinComponent.enemyAttacking != null && goblinComponent.enemyAttacking.GetComponent<Enemy>().typeEnemy == Enemy.TypeEnemy.Basic && !audioPlayed)
            {
                StartAudioHability();
                audioPlayed = true;
            } else if(goblinComponent.enemyAttacking == null || (goblinComponent.enemyAttacking != null && goblinComponent.enemyAttacking.GetComponent<Enemy>().typeEnemy != Enemy.TypeEnemy.Basic))
            {
                audioPlayed = false;
            }
        }
        else
        {
            // When paused, only the animator stops; damage and attack type keep their last values.
            if (animatorComponent != null && animatorComponent.enabled)
            {
                animatorComponent.enabled = false;
            }
        }
    }

    void StartAudioHability()
    {
        // If any of the three clips is already playing, nothing starts, and because audioPlayed
        // has still been set, the current run stays silent.
        if (audioManager.IsPlayingFx("Rak") == false && audioManager.IsPlayingFx("Jokoo") == false && audioManager.IsPlayingFx("LarTan") == false)
        {
            // The integer overload of Range excludes its upper bound, so 0, 1 and 2 are each
            // picked with equal chance.
            int number = Random.Range(0, 3);
            if (number == 0)
            {
                audioManager.PlayFx("Rak");
            }
            if (number == 1)
            {
                audioManager.PlayFx("Jokoo");
            }
            if (number == 2)
            {
                audioManager.PlayFx("LarTan");
            }
        }
    }
}
