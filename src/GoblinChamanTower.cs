/*
 * A shaman structure that buffs goblins (objects tagged Player) while they stand in its trigger
 * and heals them on a timer. Entering applies velocity, damage and defence buffs through the
 * Goblin component and lists the goblin. Leaving passes the same amounts to the matching debuff
 * methods and unlists it. Every timeToHealt seconds, each listed goblin is healed by hpToHeal, and
 * the Casting flag follows whether anyone was in range. The upgrade level from GameController is
 * applied once, in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoblinChamanTower : GoblinStructure
{
    public int goblinVelocityBuff;
    public int goblinDamageBuff;
    public int goblinDefenceBuff;
    [Header("Goblin function Ok")]
    private float initTimeToHealt;
    public float timeToHealt;
    public int hpToHeal;
    public List<GameObject> goblinList;
    private LevelState levelState;
    private Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        hpMax = hp;
        initTimeToHealt = timeToHealt;
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        goblinList = new List<GameObject>();

        // Level 1 or more sets healing to 15. Exactly level 2 raises the velocity buff by 35%, and
        // level 3 or more raises it by 50%, rounded; the two don't stack. For example, a buff of
        // 10 becomes 14 at level 2 and 15 at level 3.
        if(GameController.gameController.chamanUpgrades >= 1)
        {
            hpToHeal = 15;
        }
        if (GameController.gameController.chamanUpgrades == 2)
        {
            goblinVelocityBuff = Mathf.RoundToInt(goblinVelocityBuff + (goblinVelocityBuff*0.35f));
        }
        if (GameController.gameController.chamanUpgrades >= 3)
        {
            goblinVelocityBuff = Mathf.RoundToInt(goblinVelocityBuff+(goblinVelocityBuff * 0.5f));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            UpdateGoblinList();
            // Each unpaused frame has a 1 in 500 chance to set Drink, since integer Random.Range
            // excludes 500. Once the flag is true, the roll is skipped.
            if (!anim.GetBool("Drink") && Random.Range(0, 500) == 0)
            {
                anim.SetBool("Drink", true);
            }
            if (timeToHealt > 0)
            {
                timeToHealt -= Time.deltaTime;
            }
            else
            {
                if (goblinList.Count > 0)
                {
                    anim.SetBool("Casting", true);
                    for (int i = 0; i < goblinList.Count; i++)
                    {
                        goblinList[i].GetComponent<Goblin>().HealigBuff(hpToHeal);
                    }
                }
                else {
                    anim.SetBool("Casting", false);
                }
                // The timer restarts from its Start value whether or not anyone was healed.
                timeToHealt = initTimeToHealt;
            }
        }
    }
    public void UpdateGoblinList()
    {
        // Iterates backward so removing an entry does not skip the one after it.
        for (int i = goblinList.Count - 1; i >= 0; i--)
        {
            if (goblinList[i] == null || goblinList[i].tag == "Die")
            {
                goblinList.Remove(goblinList[i]);
            }
        }
    }

    /// <summary>
    /// Buffs are applied on entry rather than every frame. A goblin is therefore buffed once per
    /// entry, matched by one debuff on exit.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            collision.gameObject.GetComponent<Goblin>().AddVelocityBuff(goblinVelocityBuff);
            collision.gameObject.GetComponent<Goblin>().AddDamageBuff(goblinDamageBuff);
            collision.gameObject.GetComponent<Goblin>().AddDefenceBuff(goblinDefenceBuff);
            goblinList.Add(collision.gameObject);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            collision.gameObject.GetComponent<Goblin>().AddDebuffVelocity(goblinVelocityBuff);
            collision.gameObject.GetComponent<Goblin>().AddDebuffDamage(goblinDamageBuff);
            collision.gameObject.GetComponent<Goblin>().AddDebuffDefence(goblinDefenceBuff);
            goblinList.Remove(collision.gameObject);
        }
    }
}
