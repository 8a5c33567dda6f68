/*
 * Moves an object back and forth between positionA and positionB along a cosine curve, after a
 * start delay. It turns the object to face the way it is travelling. Nothing advances while the
 * level is paused. The delay counts timeToMove down, and once it goes negative, elapsedTime starts
 * driving the position.
 */
using UnityEngine;

public class BeeBetweenTwoPoints : MonoBehaviour
{
    public bool inverterSprite;
    public float frequency = 1.0f;
    public float timeToMove;
    public Transform positionA;
    public Transform positionB;

    private float elapsedTime;
    private bool move;

    private LevelState levelState;

    private float BeforeCosineValue;
    public void Start()
    {
        levelState = GameObject.Find ("LevelState").GetComponent<LevelState>();
    }
    public void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (move)
            {
                elapsedTime += Time.deltaTime;
                var value = Mathf.Cos(2 * Mathf.PI * frequency * elapsedTime);
                // The factor 0.5 * (1 - cos) runs from 0 to 1. At elapsedTime 0 the object sits on
                // positionA. With frequency 1, it reaches positionB at 0.5 s and is back at
                // positionA at 1 s.
                this.transform.position = positionA.position + (positionB.position - positionA.position) * 0.5f * (1 - value);
                if (!inverterSprite)
                {
                    // A rising cosine means the object is heading back toward positionA. Comparing
                    // against the previous frame's value picks the facing, and inverterSprite
                    // swaps which direction gets the 180 degree turn.
                    if (value > BeforeCosineValue)
                    {
                        transform.rotation = Quaternion.Euler(0, 180, 0);
                    }
                    else
                    {
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                    }
                }
                else
                {
                    if (value < BeforeCosineValue)
                    {
                        transform.rotation = Quaternion.Euler(0, 180, 0);
                    }
                    else
                    {
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                    }
                }
                BeforeCosineValue = value;
            }
            else
            {
                timeToMove -= Time.deltaTime;
                // The delay is used only once. After move becomes true, timeToMove is no longer
                // read.
                if (timeToMove < 0)
                {
                    move = true;
                }
            }
        }
    }
}
