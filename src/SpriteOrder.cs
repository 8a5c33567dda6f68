/*
 * Sorts a 2D sprite by its height: sortingOrder is the negated y position cast to int, so sprites
 * lower on screen draw over those above. Towers get a further offset of 32, putting them behind
 * other sprites at the same height.
 */
using UnityEngine;

public class SpriteOrder : MonoBehaviour { 

    public float lastPositionY;

    LevelState levelState;
    SpriteRenderer spriteRender;


    public bool isTower;
    // Use this for initialization
    void Start () {
        spriteRender = GetComponent<SpriteRenderer>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

        lastPositionY = transform.position.y;

        if (isTower == false)
        {
            // The int cast truncates toward zero: y = 5.7 gives -5, y = -2.3 gives 2, and a tower
            // at 5.7 gets -37.
            spriteRender.sortingOrder = (int)(-transform.position.y);
        }
        else
        {
            spriteRender.sortingOrder = (int)(-transform.position.y) - 32;
        }

    }
	
	// Update is called once per frame
	void Update () {

        if(levelState != null)
        {
            if (levelState.gamePaused == false)
            {

                // Recomputed only when y has changed and the game is not paused.
                if (lastPositionY != transform.position.y)
                {
                    lastPositionY = transform.position.y;
                    if (isTower == false)
                    {
                        spriteRender.sortingOrder = (int)(-transform.position.y);
                    }
                    else
                    {
                        spriteRender.sortingOrder = (int)(-transform.position.y) - 32;
                    }
                }
            }

        }

    }
}
