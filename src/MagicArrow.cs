/*
 * Drives a magic arrow aimed at one target. setTarget supplies the target, speed and damage, and
 * must run before the first Update or the arrow destroys itself. Each unpaused frame it rotates
 * toward a point 20 units above the target and stretches its x scale by velocity per second rather
 * than moving. When its trigger touches the target, HitTarget spawns an area effect and damages
 * every goblin the child MagicArrowRange has put in nearGoblins.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicArrow : MonoBehaviour
{
    //Variables de movimiento
    private float velocity;
    private float damage;
    public GameObject goblinDamage;
    public GameObject areaDamage;

    [HideInInspector]
    public List<GameObject> nearGoblins;

    private Transform target;
    private Vector3 targetPosition;

    //Components:
    private LevelState levelState;
    private Animator animatorComponent;

    void Start()
    {
        animatorComponent = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

        nearGoblins = new List<GameObject>();
    }
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (animatorComponent != null && !animatorComponent.enabled)
            {
                animatorComponent.enabled = true;
            }

            // A lost or Die-tagged target ends the arrow without dealing damage.
            if (target == null || target.tag == "Die")
            {
                Destroy(gameObject);
                return;
            }
            Vector3 Movimiento = new Vector3(target.position.x,target.position.y+20, target.position.z) - transform.position;

            // Growth is velocity * deltaTime per frame; e.g. velocity 200 at 0.02 s adds 4 to
            // scale x.
            transform.localScale = new Vector3((transform.localScale.x + velocity * Time.deltaTime), transform.localScale.y, transform.localScale.z);
            //Rotacion de la flecha apuntando al enemigo.
            float Rotacion = Mathf.Atan2(Movimiento.y, Movimiento.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, 0, Rotacion);
        }
        else
        {
            if (animatorComponent != null && animatorComponent.enabled)
            {
                animatorComponent.enabled = false;
            }
        }
    }

    private void DestroyArrow()
    {
        Destroy(gameObject);
    }

    public void setTarget(Transform aTarget, float aVelocity, float aDamage)
    {
        damage = aDamage;
        velocity = aVelocity;
        target = aTarget;
        targetPosition = aTarget.position;
    }

    private void HitTarget()
    {
        Instantiate(areaDamage, new Vector3(target.position.x, target.position.y + 20, target.position.z), Quaternion.identity);
        foreach (GameObject g in nearGoblins)
        {
            // Each goblin in range gets HitPenetration with a second argument of 100, plus a
            // damage popup parented to it so the popup follows it.
            g.GetComponent<Goblin>().HitPenetration(damage, 100);
            GameObject pop = Instantiate(goblinDamage, new Vector3(g.transform.position.x, g.transform.position.y + 20, g.transform.position.z), Quaternion.identity);
            pop.transform.parent = g.transform;
        }
        Destroy(gameObject);
    }

    private void UpdateList()
    {
        for(int i=0;i<nearGoblins.Count-1;i++)
        {
            if (nearGoblins[i] == null)
            {
                nearGoblins.Remove(nearGoblins[i]);
            }
        }
    }
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the assigned target sets off the hit; other Player colliders pass through.
        if(collision.tag == "Player" && collision.transform == target)
        {
            HitTarget();
            Destroy(gameObject);
        }
    }
}
