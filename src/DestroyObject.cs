using UnityEngine;

public class DestroyObject : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Removes the whole GameObject this script sits on, not just the component.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
