/*
 * Gate whose hp is shown in the TextHP UI text and whose sprite steps through spritesDestroy as hp
 * falls in tenths of its starting value. Hit shakes the gate and applies defence-scaled damage. At
 * zero hp it tags the gate Die, sets the win flag except in Level08, and then either enables the
 * animator or destroys the gate.
 */
using UnityEngine;
using UnityEngine.UI;

public class CastleGate : Enemy
{
    public GameObject objectToSpawn;
    public Transform positionSpawn;
    GameObject textHp;
    /// <summary>
    /// Starting hp; the sprite bands and GetPorcentHp both divide by it.
    /// </summary>
    float maxHp;
    public Sprite[] spritesDestroy;
    ShakeOject shakeComponent;
    SpriteRenderer spriteRenderer;
    private void Start()
    {
        shakeComponent = GetComponent<ShakeOject>();
        animatorComponent = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        hpMax = hp;
        maxHp = hp;
        textHp = GameObject.Find("TextHP");
    }

    // Update is called once per frame
    private void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            // Negative hp is shown as 0.
            if (hp < 0)
            {
                textHp.GetComponent<Text>().text = "0";
            }
            else
            {
                textHp.GetComponent<Text>().text = hp.ToString();
            }
            if (spritesDestroy.Length > 0)
            {
                // Each band picks one sprite: with maxHp 1000 and hp 750, only the 0.8 to 0.7 band
                // holds, so spritesDestroy[1] is shown. The highest index used is 7.
                if (hp <= maxHp * 0.9f && hp > maxHp * 0.8f) { spriteRenderer.sprite = spritesDestroy[0]; }
                if (hp <= maxHp * 0.8f && hp > maxHp * 0.7f) { spriteRenderer.sprite = spritesDestroy[1]; }
                if (hp <= maxHp * 0.7f && hp > maxHp * 0.6f) { spriteRenderer.sprite = spritesDestroy[2]; }
                if (hp <= maxHp * 0.6f && hp > maxHp * 0.5f) { spriteRenderer.sprite = spritesDestroy[3]; }
                if (hp <= maxHp * 0.5f && hp > maxHp * 0.4f) { spriteRenderer.sprite = spritesDestroy[4]; }
                if (hp <= maxHp * 0.4f && hp > maxHp * 0.3f) { spriteRenderer.sprite = spritesDestroy[5]; }
                if (hp <= maxHp * 0.3f && hp > maxHp * 0.2f) { spriteRenderer.sprite = spritesDestroy[6]; }
                if (hp <= maxHp * 0.1f && hp > maxHp * 0f) { spriteRenderer.sprite = spritesDestroy[7]; }
            }
        }
        else if (animatorComponent != null && animatorComponent.enabled == true)
        {
            GetComponent<Animator>().enabled = false;
        }
    }

    public override void Hit(float aDamage)
    {
        // A shake starts only when none is running, so rapid hits don't restart it.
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
            // With defence 50, a 40-point hit removes 20 hp.
            hp -= aDamage * defence / 100;
        }
        if (hp <= 0)
        {
            transform.tag = "Die";
            if (levelState.scene.name!= "Level08")
            {
                LevelState.winCondition = true;
            }
            textHp.GetComponent<Text>().text = "0";
            // With an Animator, the death is played by enabling it and the circle collider is
            // switched off so nothing else triggers on the gate.
            if (GetComponent<Animator>())
            {
                GetComponent<Animator>().enabled = true;
                GetComponent<CircleCollider2D>().enabled = false;
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }

    public float GetHp()
    {
        return hp;
    }

    public float GetPorcentHp()
    {
        // Percentage of starting hp: hp 250 of maxHp 1000 gives 25.
        return hp*100/maxHp;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
       if(collision.tag == "Player")
       {
            collision.gameObject.GetComponent<Goblin>().typeAttack=2;
       }
    }
}
