using UnityEngine;

/// <summary>
/// Base stats for goblin buildings; hpMax is taken from the inspector hp at Start.
/// </summary>
public class GoblinStructure : MonoBehaviour
{
    public string nameTower;
    public float attackCoolDown;
    public float velocityArrow;
    public float damage;
    public float hp;
    public float defence;
    public float hpMax;
    public string effect;

    // Start is called before the first frame update
    void Start()
    {
        hpMax = hp; 
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Hit(float aDamage, int aType)
    {
        if (defence == 0)
        {
            hp -= Mathf.Abs(aDamage);
        }
        else
        {
            // defence is a percentage: 100 damage against 25 defence removes 75 hp.
            hp -= Mathf.Abs(aDamage - ((aDamage * defence) / 100));
        }
        // hp is clamped at zero so it never goes negative.
        if (hp <= 0)
        {
            hp = 0;
        }
    }
}
