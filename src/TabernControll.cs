/*
 * Tavern structure that keeps a squad of drunk warriors (HumanWarrior instances) at the points in
 * destinos and tracks the human warriors, goblins and looters around it. The first instance spawns
 * its whole squad at once. Other instances start with five empty slots and fill them with warriors
 * queued through AddWarriorToSpawn, after a countdown shown on progressBar. Each unpaused frame,
 * Update prunes dead entries from the tracking lists, shares one warrior's target with the idle
 * ones, toggles the looter counter and advances the spawn timer. Looters arrive through
 * AddLooterList; warriors and goblins come from this object's trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabernControll : GoblinStructure
{
    float timer;
    public float timeToSpawn;
    public GameObject objectToSpawn;
    public Transform positionSpawn;
    public int cantDrunkWarriorsToSpawn;
    public float destinyRange;

    /// <summary>
    /// Filled from trigger contacts: human warriors through their "StopGoblinMove" child collider,
    /// goblins through the "Player" tag.
    /// </summary>
    public List<GameObject> humanWarriorList;
    public List<GameObject> goblinsList;

    /// <summary>
    /// Slot list indexed like destinos; a destroyed warrior leaves a null slot that EmptyPosition
    /// hands out again.
    /// </summary>
    public List<GameObject> drunkWarriorsList;
    public List<GameObject> lootersList;
    public bool firstInstance = true;

    public GameObject progressBar;
    public GameObject warriorIcon;

    public GameObject[] destinos;

    int cantGoblinsInside = 0;
    public Text texCantGoblins;
    public Text texCantGoblinsShadow;

    LevelState levelState;
    StopShielders stopShielders;

    private void Start()
    {
        stopShielders = GetComponentInChildren<StopShielders>();
        hpMax = hp;
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // A non-first instance starts with a full countdown and five null slots, so
        // InstanceDrunkWarriors can place warriors by index.
        if (!firstInstance)
        {
            timer = timeToSpawn;
            for (int i = 0; i < 5; i++)
            {
                drunkWarriorsList.Add(null);
            }
        }
        else
        {
            // Update skips the countdown check for the first instance, so its squad appears on the
            // first unpaused frame with warriors queued.
            timer = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            UpdateWarriorList();
            UpdateGoblinList();
            UpdateLootersList();
            GroupAttack();
            // The counter is hidden when there are no looters, when warriors are present but no
            // shielders are counted, or while drunk warriors are queued or alive; otherwise it
            // shows looters out of five.
            if (lootersList.Count <= 0 || (getCantWarriors() > 0 && stopShielders.CountShieldersList() <= 0) || (GetCantDrunkWarriorsToSpawn() > 0 || getCantDrunkWarriors() > 0))
            {
                if (texCantGoblins.gameObject.activeInHierarchy)
                {
                    texCantGoblins.gameObject.SetActive(false);
                    texCantGoblinsShadow.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!texCantGoblins.gameObject.activeInHierarchy)
                {
                    texCantGoblins.gameObject.SetActive(true);
                    texCantGoblinsShadow.gameObject.SetActive(true);
                }
                // The text is rewritten only when the count changes, for example "3/5" for three
                // looters.
                if (cantGoblinsInside != lootersList.Count)
                {
                    cantGoblinsInside = lootersList.Count;

                    if (texCantGoblins != null)
                    {
                        texCantGoblins.text = cantGoblinsInside.ToString() + "/5";
                        texCantGoblinsShadow.text = cantGoblinsInside.ToString() + "/5";
                    }
                }
            }
            // A timer still at timeToSpawn means the countdown has not moved, so the bar and icon
            // are hidden.
            if (timer != timeToSpawn && !levelState.GetWinConditionState() && cantDrunkWarriorsToSpawn > 0)
            {
                // The fill is 1 - timer / timeToSpawn: with timeToSpawn 10 and 4 seconds left, the
                // bar is 60% full.
                progressBar.GetComponent<Image>().fillAmount = Mapeo(timer, 0, timeToSpawn, 1, 0);
                warriorIcon.SetActive(true);
            }
            else
            {
                if (levelState.GetWinConditionState() && progressBar.activeInHierarchy)
                {
                    progressBar.SetActive(false);
                }
                warriorIcon.SetActive(false);
                progressBar.GetComponent<Image>().fillAmount = 0;
            }
            if (cantDrunkWarriorsToSpawn > 0 && !levelState.GetWinConditionState())
            {

                if (timer > 0 && !firstInstance)
                {

                    // With any squad member alive, the countdown is dropped and timer 0 sends the
                    // queued warriors out on the next frame; with none alive, the full countdown
                    // runs first.
                    if (getCantDrunkWarriors() > 0)
                    {
                        timer = 0;
                    }
                    else
                    {
                        timer -= Time.deltaTime;
                    }
                }
                else
                {
                    SpawnInATimeObject();
                }
            }
        }
    }

    private float Mapeo(float value, float inMin, float inMax, float outMin, float outMax)
    {
        // Linear remap of value from [inMin, inMax] to [outMin, outMax]; inMax must differ from
        // inMin.
        return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }

    void SpawnInATimeObject()
    {
        if (firstInstance)
        {
            // destinos needs at least cantDrunkWarriorsToSpawn points; each warrior gets its own
            // point with zero destiny range.
            for (int i = 0; i < cantDrunkWarriorsToSpawn; i++)
            {
                GameObject instance = Instantiate(objectToSpawn, positionSpawn.position, Quaternion.identity);
                instance.GetComponent<HumanWarrior>().setDestinyPoint(destinos[i].transform);
                instance.GetComponent<HumanWarrior>().setDestinyRange(0);
                drunkWarriorsList.Add(instance);
            }
            firstInstance = false;
            cantDrunkWarriorsToSpawn = 0;
        }
        else
        {
            InstanceDrunkWarriors();
        }
        // Restarting the timer holds the next batch for a full countdown, unless a living warrior
        // cuts it short.
        timer = timeToSpawn;
    }

    public int getCantWarriors()
    {
        return humanWarriorList.Count;
    }

    public int getCantGoblins()
    {
        return goblinsList.Count;
    }

    public int getCantDrunkWarriors()
    {
        int cantWarriors = 0;
        // Counts only non-null slots, since null placeholders keep their positions in the list.
        for (int i = 0; i < drunkWarriorsList.Count; i++)
        {
            if (drunkWarriorsList[i] != null)
            {
                cantWarriors++;
            }
        }
        return cantWarriors;

    }

    /// <summary>
    /// Drops destroyed or "Die"-tagged entries, walking backwards so removals skip nothing; the
    /// goblin and looter lists are pruned the same way.
    /// </summary>
    void UpdateWarriorList()
    {
        for (int i = humanWarriorList.Count - 1; i >= 0; i--)
        {
            if (humanWarriorList[i] == null || humanWarriorList[i].transform.tag == "Die")
            {
                humanWarriorList.Remove(humanWarriorList[i]);
            }
        }
    }

    void UpdateGoblinList()
    {
        for (int i = goblinsList.Count - 1; i >= 0; i--)
        {
            if (goblinsList[i] == null || goblinsList[i].transform.tag == "Die")
            {
                goblinsList.Remove(goblinsList[i]);
            }
        }
    }

    void UpdateLootersList()
    {
        for (int i = lootersList.Count - 1; i >= 0; i--)
        {
            if (lootersList[i] == null || lootersList[i].transform.tag == "Die")
            {
                lootersList.Remove(lootersList[i]);
            }
        }
    }

    void InstanceDrunkWarriors()
    {
        for (int i = 0; i < cantDrunkWarriorsToSpawn; i++)
        {
            GameObject instance = Instantiate(objectToSpawn, positionSpawn.position, Quaternion.identity);
            // Each queued warrior takes the lowest free slot and walks to the destinos point with
            // the same index, so a free slot must exist.
            int emptyPos = EmptyPosition();
            drunkWarriorsList[emptyPos] = instance;
            instance.GetComponent<HumanWarrior>().setDestinyPoint(destinos[emptyPos].transform);
            instance.GetComponent<HumanWarrior>().setDestinyRange(0);
        }
        cantDrunkWarriorsToSpawn = 0;
    }

    void GroupAttack()
    {
        // Only the first warrior found with a target shares it: every warrior without one is told
        // to attack that target, then the loop stops.
        for (int i = 0; i < drunkWarriorsList.Count; i++)
        {
            if (drunkWarriorsList[i] != null && drunkWarriorsList[i].GetComponent<Enemy>().target != null)
            {
                for (int j = 0; j < drunkWarriorsList.Count; j++)
                {


                    if (drunkWarriorsList[j] != null && drunkWarriorsList[j].GetComponent<Enemy>().target == null)
                    {
                        drunkWarriorsList[j].GetComponent<Enemy>().AttackTarget(drunkWarriorsList[i].GetComponent<Enemy>().target);
                    }
                }
                break;
            }
        }
    }

    int EmptyPosition()
    {
        for (int i = 0; i < drunkWarriorsList.Count; i++)
        {
            if (drunkWarriorsList[i] == null)
            {
                return i;
            }
        }
        // -1 means every slot is taken.
        return -1;
    }

    public void AddWarriorToSpawn()
    {
        cantDrunkWarriorsToSpawn++;
    }

    public void AddLooterList(GameObject aLooter)
    {
        lootersList.Add(aLooter);
    }

    public int GetCantDrunkWarriorsToSpawn()
    {
        return cantDrunkWarriorsToSpawn;
    }

    public int GetCantLootersList()
    {
        return lootersList.Count;
    }

    public bool IsInLootersList(GameObject aLooter)
    {
        for (int i = 0; i < lootersList.Count; i++)
        {
            if (lootersList[i].gameObject == aLooter.gameObject)
            {
                return true;
            }
        }
        return false;
    }

    public int GetOrderInLootersList(GameObject aLooter)
    {
        for (int i = 0; i < lootersList.Count; i++)
        {
            if (lootersList[i].gameObject == aLooter.gameObject)
            {
                // Positions are 1-based; -1 means the looter is not in the list.
                return i + 1;
            }
        }
        return -1;
    }


    bool IsInList(GameObject aGoblin)
    {
        if (goblinsList.Count > 0)
        {
            for (int i = 0; i < goblinsList.Count; i++)
            {
                if (goblinsList[i].gameObject == aGoblin.gameObject)
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The warrior is detected by its child collider named "StopGoblinMove", so the parent
        // object is the one recorded.
        if (collision.name == "StopGoblinMove")
        {
            humanWarriorList.Add(collision.transform.parent.gameObject);
        }
        // Goblins are added only once, while warriors are not checked for duplicates.
        if (collision.tag == "Player" && !IsInList(collision.gameObject))
        {
            goblinsList.Add(collision.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.name == "StopGoblinMove")
        {
            humanWarriorList.Remove(collision.transform.parent.gameObject);
        }
        if (collision.tag == "Player")
        {
            goblinsList.Remove(collision.gameObject);
        }
    }

}
