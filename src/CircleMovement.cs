/*
 * Orbits the object around the position it had at Start. It advances an angle by RotateSpeed
 * radians per second and stops while the level is paused.
 */
using UnityEngine;

public class CircleMovement : MonoBehaviour
{
    Vector2 _centre;
    float _angle;
    public float RotateSpeed = 5f;
    public float Radius = 0.1f;
    private LevelState levelState;

    void Start()
    {

        _centre = transform.position;
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

    }

    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            _angle += RotateSpeed * Time.deltaTime;

            // Sine on x and cosine on y start the orbit Radius above the centre. A positive speed
            // turns it clockwise.
            Vector2 offset = new Vector2(Mathf.Sin(_angle), Mathf.Cos(_angle)) * Radius;
            transform.position = _centre + offset;
        }

    }
}
