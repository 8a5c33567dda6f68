/*
 * Fills the textInfo slots of an info panel for four kinds of selected thing: goblins, enemies,
 * structures and structure levels. Each setter skips any argument that is empty or only
 * whitespace, leaving that slot as it was. It writes a slot only when the trimmed argument differs
 * from the slot's current text. The slot order differs per method, so textInfo must be laid out to
 * match the method being called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowInfo : MonoBehaviour
{

    public Text[] textInfo;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Slots: 0 name, 1 HP as "hp/max", 2 damage, 3 melee defence and 4 range defence, both with a
    /// "%" suffix. aHpMax is appended without its own check, so "12" and "20" give "12/20".
    /// </summary>
    public void SetTextInfoGoblin(string aName,string aHP, string aDamage, string aDefenceMelee, string aDefenceRange, string aHpMax)
    {
        if (aName.Trim() != string.Empty)
        {
            if(aName.Trim() != textInfo[0].text)
            {
                textInfo[0].text = aName;
            }            
        }

        if (aHP.Trim() != string.Empty)
        {
            if (aHP.Trim() != textInfo[1].text)
            {
                // The slot holds "12/20" while the check compares only "12", so this slot is
                // rewritten on each call; the same holds for the "%" slots below.
                textInfo[1].text = aHP + "/" + aHpMax;
            }
        }

        if (aDamage.Trim() != string.Empty)
        {
            if (aDamage.Trim() != textInfo[2].text)
            {
                textInfo[2].text = aDamage;
            }
            
        }

        if (aDefenceMelee.Trim() != string.Empty)
        {
            if (aDefenceMelee.Trim() != textInfo[3].text)
            {
                textInfo[3].text = aDefenceMelee + "%";
            }
            
        }

        if (aDefenceRange.Trim() != string.Empty)
        {
            if (aDefenceRange.Trim() != textInfo[4].text)
            {
                textInfo[4].text = aDefenceRange + "%";
            }
            
        }

        
    }

    /// <summary>
    /// Slots: 0 name, 1 damage, 2 attack speed, 3 HP as "hp/max".
    /// </summary>
    public void SetTextInfoEnemy(string aName, string aDamage, string aAttackSpeed, string aHP, string aHpMax)
    {
        if (aName.Trim() != string.Empty)
        {
            if (aName.Trim() != textInfo[0].text)
            {
                textInfo[0].text = aName;
            }
        }

        if(aDamage.Trim() != string.Empty)
        {
            if (aDamage.Trim() != textInfo[1].text)
            {
                textInfo[1].text = aDamage;
            }
        }

        if(aAttackSpeed.Trim() != string.Empty)
        {
            if (aAttackSpeed.Trim() != textInfo[2].text)
            {
                textInfo[2].text = aAttackSpeed;
            }
        }

      

        if (aHP.Trim() != string.Empty)
        {
            if (aHP.Trim() != textInfo[3].text)
            {
                textInfo[3].text = aHP + "/" + aHpMax;
            }
        }

        

    }


    /// <summary>
    /// Slots: 0 name, 1 HP as "hp/max", 2 effect.
    /// </summary>
    public void SetTextInfoEstructure(string aName, string aHp, string aEffect, string aHpMax)
    {
        if (aName.Trim() != string.Empty)
        {
            if (aName.Trim() != textInfo[0].text)
            {
                textInfo[0].text = aName;
            }
                
        }

        if (aHp.Trim() != string.Empty)
        {
            if (aHp.Trim() != textInfo[1].text)
            {
                textInfo[1].text = aHp + "/" + aHpMax;
            }
        }

        if (aEffect.Trim() != string.Empty)
        {
            if (aEffect.Trim() != textInfo[2].text)
            {
                textInfo[2].text = aEffect;
            }
        }
    }

    /// <summary>
    /// Slots: 0 name, 1 effect.
    /// </summary>
    public void SetTextInfoEstructureLevel(string aName, string aEffect)
    {

        if (aName.Trim() != string.Empty)
        {
            if (aName.Trim() != textInfo[0].text)
            {
                textInfo[0].text = aName;
            }
        }

        if (aEffect.Trim() != string.Empty)
        {
            if (aEffect.Trim() != textInfo[1].text)
            {
                textInfo[1].text = aEffect;
            }
        }



    }
}
