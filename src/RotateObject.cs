using UnityEngine;

/// <summary>
/// Rotate the object that has this script the same as the cog of the main menu
/// </summary>
public class RotateObject : MonoBehaviour
{
    //Serialized fields 
	public bool clockRotation;

	public float RotationSpeed = 15f;
    private int direction = 1;
    // Use this for initialization
    void Start()
    {
		if (clockRotation)
		{
			// A negative z rotation turns clockwise when seen from the default camera.
			direction = -1;
		}
        else
        {
            direction = 1;

        }
    }

    // Update is called once per frame
    void Update()
    {
        // RotationSpeed is in degrees per second.
        transform.Rotate(new Vector3(0, 0, direction) * Time.deltaTime * RotationSpeed);

    }
}
