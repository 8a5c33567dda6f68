/*
 * Drives a goblin that raids an object it meets through a Tabern trigger. When that object's
 * looter, shielder and warrior counts allow it, the goblin walks there, hides for
 * timeInsideTabern, then walks back through its path's waypoints in descending order and banks
 * stolen beer at waypoint 0. looted marks a raid in progress, activeHability turns on when the
 * goblin reappears, and pasivehablityActive tracks the damagePasive bonus. That bonus is added
 * during a raid or against a Barrel and removed on return. Speed, path, damage and state changes
 * come from the Goblin component, and all work stops while LevelState reports a pause.
 */
using UnityEngine;

public class HabilityLooter : MonoBehaviour
{

    /// <summary>
    /// Flat amount added to goblin.damage when the passive turns on and subtracted when a return
    /// trip ends. pasivehablityActive keeps it from stacking.
    /// </summary>
    public float damagePasive;

    public GameObject tabern;

    float cooldownHability;

    private float timer;


    bool activeHability = false;


    bool pasivehablityActive;

    private LevelState levelState;

    public bool looted = false;

    private GameObject shadow;

    private AudioManager audioManager;
    private EventManager eventManager;


    private Animator anim;

    private Goblin goblin;


    public float UpgradeVelOne = 0.5f;
    public float UpgradeVelTwo = 2f;

    int indexControl = 0;
    /// <summary>
    /// Lowest nonzero goblin.wayPointIndex seen on entering a Tabern trigger. It starts at 1000 so
    /// the first real index replaces it, and the return walk begins at this waypoint.
    /// </summary>
    int minIndexControl = 1000;

    public int beerSteal;

    public float timeInsideTabern = 2f;
    private float timeInTabern = 2f;

     /// <summary>
     /// This flag is set once the raid shout has been tried and is never cleared here, so the shout
     /// plays at most once per goblin.
     /// </summary>
     bool audioPlayed = false;

    
    GameController gameController;

    bool velocityUpgrade = false;

    bool nearTabern = false;

    TabernControll tabernComponent;

    /// <summary>
    /// A StopGoblinMove trigger belonging to the current tabern clears this flag. That ends the
    /// approach early and starts Loot where the goblin stands.
    /// </summary>
    bool moveToTabern = true;

    // Start is called before the first frame update
    void Start()
    {
        goblin = GetComponent<Goblin>();
        anim = GetComponent<Animator>();

        this.eventManager = GameObject.Find("EventManager").GetComponent<EventManager>();

        this.audioManager = FindObjectOfType<AudioManager>();
        this.levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        timer = cooldownHability;
        // The first child is taken as the shadow, which is hidden and shown together with the
        // goblin.
        shadow = transform.GetChild(0).gameObject;

        this.gameController = GameObject.Find("GameController").GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        if(this.levelState != null && !this.levelState.gamePaused) {

            if(pasivehablityActive)
            {
                anim.SetBool("Ability", true);
            }
            else
            {
                anim.SetBool("Ability", false);
            }

            if(looted == false){

                // When there are fewer than 5 looters, no shielders, and warriors present or still
                // to spawn, the return-trip flag is cleared.
                if(tabern != null && tabern.GetComponent<TabernControll>().GetCantLootersList() < 5 && tabern.GetComponentInChildren<StopShielders>().CountShieldersList() <= 0){
                    if(tabern.GetComponent<TabernControll>().getCantWarriors() > 0 || (tabern.GetComponent<TabernControll>().GetCantDrunkWarriorsToSpawn()) > 0)
                    {    
                        activeHability = false;
                    }   
                }
            }

            if(anim != null && !anim.enabled) {
                anim.enabled = true;
            }

            // The passive bonus also applies when fighting a Barrel while not moving toward an
            // enemy, and the flag prevents adding it twice.
            if(goblin.enemyAttacking != null && goblin.enemyAttacking.GetComponent<Barrel>() && !pasivehablityActive && !goblin.moveToEnemy)
            {
                pasivehablityActive = true;
                goblin.damage += damagePasive;
            }

            // typeAttack is 0 beside a shielded tabern and 2 otherwise. It is recomputed every
            // frame, so the 1 written in Loot lasts only until the next Update.
            if(nearTabern && tabern != null && tabern.GetComponentInChildren<StopShielders>().CountShieldersList() > 0)
            {
                goblin.typeAttack = 0;
            }
            else
            {
                goblin.typeAttack = 2;
            }

            if(looted == false && this.tag != "Die")
            {

                if(InsaneIf())
                {                
                    goblin.SetOutState();
                    // localPosition matches world position only when the goblin has no parent or
                    // its parent has an identity transform.
                    Vector3 dir = tabern.transform.position - this.transform.localPosition;

                    float distanceThisFrame = goblin.velocityNow * Time.deltaTime;

                    goblin.angleMove = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

                    if(!audioPlayed)
                    {
                        StartAudioHability();
                        audioPlayed = true;
                    }

                    if(dir.magnitude > distanceThisFrame && moveToTabern)
                    {
                        transform.Translate(dir.normalized * distanceThisFrame, Space.World);

                    } 
                    else if(!looted)
                    {
                        // The starting waypoint for the return walk is fixed before Loot hides the
                        // goblin.
                        indexControl = minIndexControl;
                        Loot();
                        

                    }

                }
                else
                {
                    if(goblin.enemyAttacking == null)
                    {
                        goblin.SetMovePointState();
                        goblin.typeAttack = 2;
                    }
                }
                
            }
            else if(activeHability && GetComponent<SpriteRenderer>().enabled == true && this.tag != "Die" && goblin.enemyAttacking == null)
            {
                goblin.SetOutState();

                // The speed buff is 25% of goblin.velocity at upgrade 2 and 50% at upgrade 3 or
                // more, applied once per trip. For example, velocity 40 gives +10 or +20.
                if(gameController.looterUpgrades == 2 && velocityUpgrade == false)
                {
                    goblin.AddVelocityBuff(goblin.velocity*0.25f);
                    velocityUpgrade = true;
                }

                if(gameController.looterUpgrades >= 3 && velocityUpgrade == false)
                {
                    goblin.AddVelocityBuff(goblin.velocity*0.5f);
                    velocityUpgrade = true;
                }

                // Walks back toward path child indexControl, starting at minIndexControl and
                // counting down each time a waypoint is reached.
                Vector3 dir = goblin.pathObject.transform.GetChild(indexControl).transform.position - this.transform.localPosition;
                float distanceThisFrame = goblin.velocityNow * Time.deltaTime;

                goblin.angleMove = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

                if (dir.magnitude <= distanceThisFrame)
                {
                    // Reaching waypoint 0 ends the trip. Beer is banked to LevelState and
                    // EventManager, the passive damage is removed, and the goblin rejoins its path
                    // from the nearest point.
                    if(indexControl - 1 < 0)
                    {
                        goblin.damage -= damagePasive;
                        pasivehablityActive = false;
                        looted = false;
                        moveToTabern = true;
                        LevelState.AddBeer(beerSteal);
                        this.eventManager.cervezaDeTabernas += beerSteal;
                        goblin.wayPointIndex = 0;
                        goblin.FindNearPoint();

                        // The buff is removed at the upgrade level that added it.
                        if(gameController.looterUpgrades == 2 && velocityUpgrade == true)
                        {
                            goblin.AddDebuffVelocity(goblin.velocity*0.25f);
                            velocityUpgrade = false;
                        }

                        if(gameController.looterUpgrades >= 3 && velocityUpgrade == true)
                        {
                            goblin.AddDebuffVelocity(goblin.velocity*0.5f);
                            velocityUpgrade = false;
                        }
                        indexControl = minIndexControl;


                    }
                    // After the reset this decrement still runs, leaving indexControl at
                    // minIndexControl minus one until the next raid sets it again.
                    indexControl--;
                } 
                else
                {
                    
                    transform.Translate(dir.normalized * distanceThisFrame, Space.World);
                    
                }

            }
        } else {
            if(anim != null && anim.enabled) {
                anim.enabled = false;
            }
        }
    }

    /// <summary>
    /// Requires a known tabern and nearTabern. It then returns true in any of three cases: not
    /// fighting with shielders present and fewer than 5 looters; not fighting with fewer than 5
    /// looters and no warriors present or to spawn; or the return flag set with no warriors present
    /// or to spawn.
    /// </summary>
    bool InsaneIf()
    {
        if(tabern != null && nearTabern) {
            tabernComponent = tabern.GetComponent<TabernControll>();
            if((goblin.enemyAttacking == null && tabernComponent.GetComponentInChildren<StopShielders>().CountShieldersList() > 0 && tabernComponent.GetCantLootersList() < 5) || ((goblin.enemyAttacking == null && tabernComponent.GetCantLootersList() < 5) && ((tabernComponent.getCantWarriors() <= 0) && (tabernComponent.GetCantDrunkWarriorsToSpawn() <= 0))) || ((activeHability == true) && (tabernComponent.getCantWarriors() <= 0 && (tabernComponent.GetCantDrunkWarriorsToSpawn() <= 0))))
            {
                return true;
            }
             
        }

        return false;
        
    }

    /// <summary>
    /// Registers the goblin with the tabern only if it is not already listed. It then stops the
    /// attack and hides the goblin by disabling its collider, sprite and shadow. Hiding ends after
    /// timeInsideTabern.
    /// </summary>
    void Loot()
    {
        if(tabern.GetComponent<TabernControll>().IsInLootersList(this.gameObject) == false)
            tabern.GetComponent<TabernControll>().AddLooterList(this.gameObject);
            
        goblin.StopAttack();
        goblin.typeAttack = 1;

        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
        shadow.GetComponent<SpriteRenderer>().enabled = false;
        goblin.SetOutState();


        if(looted == false)
        {
            if(pasivehablityActive == false)
            {
                goblin.damage += damagePasive;
                pasivehablityActive = true;
            }
            looted = true;
        }
        // Hidden for the public timeInsideTabern.
        Invoke("UnHideSprite", timeInsideTabern);


    }

    /// <summary>
    /// Shows the goblin again and enables the return branch through activeHability. It then rolls
    /// this raid's beer count: Random.Range(0,100) gives 0–99, so rand &lt;= 5 is a 6 in 100 chance
    /// of 2 beers at upgrades 1 to 3, and rand &lt;= 20 a 21 in 100 chance at upgrade 4.
    /// </summary>
    void UnHideSprite()
    {

        goblin.SetOutState();

        GetComponent<BoxCollider2D>().enabled = true;
        GetComponent<SpriteRenderer>().enabled = true;
        shadow.GetComponent<SpriteRenderer>().enabled = true;
        activeHability = true;

        int rand = Random.Range(0,100);
        if(gameController.looterUpgrades >= 1 && gameController.looterUpgrades < 4 && rand <= 5)
        {
            beerSteal = 2;
        }
        else if(gameController.looterUpgrades == 4 && rand <= 20)
        {
            beerSteal = 2;
        }
        else
        {
            beerSteal = 1;
        }
    }

    /// <summary>
    /// Plays one of the two effects with equal odds, since Random.Range(0, 2) yields 0 or 1. It
    /// does this only when neither effect is already playing.
    /// </summary>
    void StartAudioHability(){

        if(!audioManager.IsPlayingFx("Chane") && !audioManager.IsPlayingFx("Garto"))
        {
            int i = Random.Range(0, 2);
            if(i == 0)
            {
                audioManager.PlayFx("Chane");
            }
            if(i == 1)
            {
                audioManager.PlayFx("Garto");
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) {

        if(collision.tag == "Tabern")
        {
            this.tabern = collision.gameObject;
            // Index 0 is ignored, so entering a tabern before passing the first waypoint does not
            // set the return start.
            if(goblin.wayPointIndex != 0 && goblin.wayPointIndex < minIndexControl)
            {
                minIndexControl = goblin.wayPointIndex;
            }
            nearTabern = true;
        }

        if(collision.name == "StopGoblinMove")
        {
            if(tabern != null)
            {
                // Only the StopGoblinMove child of the tabern being raided ends the approach.
                if(collision.transform.parent.gameObject == tabern.gameObject)
                {
                    moveToTabern = false;
                }
            }
        }

    }
    private void OnTriggerExit2D(Collider2D collision) {

        // Exits while the collider is disabled, that is while hidden inside, are ignored. The
        // tabern reference is dropped only if no raid has begun.
        if(collision.tag == "Tabern" && GetComponent<BoxCollider2D>().enabled == true && looted == false)
        {
            tabern = null;
        }
        if(collision.tag == "Tabern" && GetComponent<BoxCollider2D>().enabled == true){
            nearTabern = false;
        }

    }
}
