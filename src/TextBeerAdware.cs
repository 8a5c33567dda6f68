/*
 * Floating text that copies its string to an optional shadow text and rises 90 units per second
 * while the game is not paused. It destroys itself after destroyTime seconds of unpaused time.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBeerAdware : MonoBehaviour
{
    public float destroyTime;

    //Control
    int speed = 90;
    public GameObject shadow;
    LevelState levelState;

    private void Start()
    {
        if (shadow != null)
        {
            shadow.GetComponent<Text>().text = gameObject.GetComponent<Text>().text;
        }
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    private void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            destroyTime -= Time.deltaTime;
            if (destroyTime <= 0)
            {
                Destroy(gameObject);
                // Returning skips the move on the frame in which Destroy is requested.
                return;
            }

            float movement = Time.deltaTime * speed;
            transform.Translate(0, movement, 0);
        }
    }

    /// <summary>
    /// Keeps the shadow's text in step with the main text.
    /// </summary>
    public void SetText(string aText)
    {
        gameObject.GetComponent<Text>().text = aText;
        if (shadow != null)
        {
            shadow.GetComponent<Text>().text = aText;
        }
    }

    /// <summary>
    /// Only this text is tinted; the shadow keeps its own colour.
    /// </summary>
    public void SetColor(Color32 aColor)
    {
        gameObject.GetComponent<Text>().color = aColor;
    }
}
