using UnityEngine;

/// <summary>
/// Hides the info panel when it is clicked; this needs a collider for OnMouseDown.
/// </summary>
public class CloseInfoGoblin : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnMouseDown()
    {
        this.gameObject.SetActive(false);
    }

}
