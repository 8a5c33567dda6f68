using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clickable object that asks StopShielders to buy shielders.
/// </summary>
public class ButtonShielder : MonoBehaviour {

	public StopShielders stopShielder;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnMouseDown()
	{
        stopShielder.InstanceShielders();
    }
}
