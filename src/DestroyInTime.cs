using UnityEngine;

public class DestroyInTime : MonoBehaviour
{
    public float CD;
    private float timer;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Removes the object CD seconds after it starts updating. A CD of 0 or less removes it on
        // the first frame.
        timer += Time.deltaTime;
        if (timer >= CD)
        {
            Destroy(gameObject);
        }
    }
}
