/*
 * After StartHability, the goblin walks to habilityPosition whenever it is neither attacking nor
 * targeted. There it stands at zero speed with the stand animation and faces the chosen side. A
 * targeting enemy interrupts this by restoring normal speed, and StopAbility ends it unless the
 * goblin is mid-attack. Start overwrites some Goblin stats by GameController shielder upgrade
 * level, and two getters report defence and damage bonuses for that level.
 */
using UnityEngine;

/// <summary>
/// Shielder ability: goes to a set position and stands there, facing one side; it is slowed while
/// its nearest enemy is Basic, a structure.
/// </summary>
public class HabilityShielder : MonoBehaviour
{

    public int defenceVsWarriors;
    private int defenceUpgrade;

    public Vector3 habilityPosition;

    private int damageUpgrade;

    private float initVelocity;
    private int initDefence;

    bool habilityActived;

    private LevelState levelState;

    private Animator animatorComponent;
    private Goblin goblinComponent;

    private AudioManager audioManager;

    private SpriteRenderer spriteRenderer;

    bool debuffActive;
    public int debuffVelocity;
    
    bool lookAtRight;

    /// <summary>
    /// Goblin and AudioManager are fetched in Awake, so StartHability works even if it is called
    /// before this object's Start.
    /// </summary>
    void Awake() {
        this.goblinComponent = this.GetComponent<Goblin>();
        if(this.audioManager == null) {
            this.audioManager = FindObjectOfType<AudioManager>();
        }
    }
    
    void Start()
    {
        this.spriteRenderer = this.GetComponent<SpriteRenderer>();
        this.animatorComponent = this.GetComponent<Animator>();
        this.levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

        // Arrow defence becomes 80 only at level exactly 1 and 90 at level 4, while levels 2 and 3
        // leave it unchanged. Damage 30 at level 2+ and melee defence 55 at level 3+ apply only to
        // objects named ShielderTabern(Clone).
        if (GameController.gameController.shielderUpgrades == 1)
        {
            goblinComponent.defenceVsArrows = 80;
        }
        if (GameController.gameController.shielderUpgrades >= 2 && this.gameObject.name == "ShielderTabern(Clone)")
        {
            goblinComponent.damage = 30f;
        }
        if (GameController.gameController.shielderUpgrades >= 3 && this.gameObject.name == "ShielderTabern(Clone)")
        {
            goblinComponent.defenceVsMele = 55;
        }
        if (GameController.gameController.shielderUpgrades == 4)
        {
            goblinComponent.defenceVsArrows = 90;
        }

        initVelocity = GetComponent<Goblin>().velocity;
        initDefence = GetComponent<Goblin>().defence;
    }

    /// <summary>
    /// Maps the level to a bonus: 0→0, 1→5, 2→10, 3 or more→15. A negative level matches no case
    /// and returns the previously cached value.
    /// </summary>
    public int GetDefenseUpgrade()
    {
        if (GameController.gameController.shielderUpgrades == 0)
        {
            defenceUpgrade = 0;
        }
        if (GameController.gameController.shielderUpgrades == 1)
        {
            defenceUpgrade = 5;
        }
        if (GameController.gameController.shielderUpgrades == 2)
        {
            defenceUpgrade = 10;
        }
        if (GameController.gameController.shielderUpgrades >= 3)
        {
            defenceUpgrade = 15;
        }

        return defenceUpgrade;
    }

    /// <summary>
    /// The bonus is 10 only at level 4 and 0 below it. A level above 4 returns the cached value
    /// unchanged.
    /// </summary>
    public int GetDamageUpgrade()
    {
        if (GameController.gameController.shielderUpgrades < 4)
        {
            damageUpgrade = 0;
        }
        if (GameController.gameController.shielderUpgrades == 4)
        {
            damageUpgrade = 10;
        }

        return damageUpgrade;
    }

    // Update is called once per frame
    void Update()
    {

        if(this.levelState != null && !this.levelState.gamePaused) {

            if(this.animatorComponent != null && !this.animatorComponent.enabled) {
                this.animatorComponent.enabled = true;
        }

        // The slow is applied once when the nearest enemy becomes Basic. The branch below returns
        // exactly debuffVelocity when that changes or no enemy is near, so speed ends where it
        // began.
        if(goblinComponent.nearEnemy != null && goblinComponent.nearEnemy.GetComponent<Enemy>().typeEnemy == Enemy.TypeEnemy.Basic && !debuffActive)
        {
            goblinComponent.AddDebuffVelocity(debuffVelocity);
            debuffActive = true;
        }
        else if((goblinComponent.nearEnemy != null && goblinComponent.nearEnemy.GetComponent<Enemy>().typeEnemy != Enemy.TypeEnemy.Basic) || goblinComponent.nearEnemy == null)
        {
            if(debuffActive)
            {
                debuffActive = false;
                goblinComponent.AddVelocityBuff(debuffVelocity);
            }
        }

        // A targeting enemy takes priority: speed is restored and the stand animation dropped.
        // habilityActived stays set, so the walk resumes once the enemy is gone.
        if(this.goblinComponent.enemyAttacking != null) {
            goblinComponent.SetVelNow();
            goblinComponent.habilityAnimation = false;
        }
        else if(goblinComponent.attacking == false && habilityActived) { 
            Vector3 dir = habilityPosition - transform.position;
            float distanceThisFrame = goblinComponent.velocityNow * Time.deltaTime;
            goblinComponent.angleMove = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            if(dir.magnitude > distanceThisFrame)
            {
                transform.Translate(dir.normalized * distanceThisFrame, Space.World);

                // cambiar animacion
                goblinComponent.SetOutState();

                
            } 
            else
            {
                // On arrival within one step, speed is set to zero, the stand flag is raised, and
                // the sprite faces right when lookAtRight is true (flipX false) or left otherwise
                // (flipX true).
                goblinComponent.SetVelZero();

                goblinComponent.habilityAnimation = true;

                if(lookAtRight)
                {
                    if(spriteRenderer.flipX)
                        spriteRenderer.flipX = false;
                } else
                {
                    if(!spriteRenderer.flipX)
                        spriteRenderer.flipX = true;
                }                

            }
        }
        } else {
            if(this.animatorComponent != null && this.animatorComponent.enabled) {
                this.animatorComponent.enabled = false;
            }
        }
    }

    public bool GetAbilityStatus() {
        return habilityActived;
    }

    public void SetAbilityPosition(Transform aPosition){
        // The position is copied once, so later movement of aPosition does not change the
        // destination.
        this.habilityPosition = aPosition.transform.position;
    }

    public void StopAbility()
    {
        // Has no effect while the goblin is attacking, so the stand stays active until this is
        // called again after the attack.
        if(!goblinComponent.attacking)
        {
            goblinComponent.SetVelNow();
            habilityActived = false;
            goblinComponent.SetIddleState();
            goblinComponent.habilityAnimation = false;
            goblinComponent.abilityStandActive = false;
        }
    }

    public void StartHability(bool aLookSide)
    {
        lookAtRight = aLookSide;
        // The side and the active flag are always set. The voice line plays only when not
        // attacking and none of the three clips is playing, chosen from Random.Range(0,3), which
        // yields 0, 1 or 2.
        habilityActived = true;   
        
        if(!goblinComponent.attacking && !audioManager.IsPlayingFx("LekenTarun") && !audioManager.IsPlayingFx("Shunko") && !audioManager.IsPlayingFx("Shangor")){
            
            int i = Random.Range(0,3);
            if(i == 0){
                audioManager.PlayFx("LekenTarun");
            }
            if(i == 1){
                audioManager.PlayFx("Shunko");
            }
            if(i == 2){
                audioManager.PlayFx("Shangor");
            }
        }
    }
}
