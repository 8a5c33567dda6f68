using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vibrate an object when requested by another script
/// </summary>
public class ShakeOject : MonoBehaviour {

	// Private ---
	private bool shaking = false;
	/// <summary>
	/// The shake lasts this many seconds; with the default 0 it stops on the next frame.
	/// </summary>
	public float delay = 0f;
	public float move = 1f;
	/// <summary>
	/// Captured once at Start; if the object moves afterwards, each shake snaps it back to this
	/// point.
	/// </summary>
	private Vector2 originalPos;
	private LevelState levelState;
	
	void Start () {

		levelState = GameObject.Find("LevelState").GetComponent<LevelState>();


		//when starts takes the original position
		originalPos = transform.position;
	}
	
	void Update () {
		if (levelState != null && !levelState.gamePaused)
		{
			if (shaking)
			{
				// if is shaking inverts the move
				move = -move;
				// Update only the X
				transform.position = new Vector2(originalPos.x + move, transform.position.y);
			}
		}
	}

	public void Shake ()
	{
		// Started by name; each call adds a separate timer, and the first one to finish ends the
		// shake.
		StartCoroutine("StartShake");
		// start a Coroutine, block of code in pararell
	}

	private IEnumerator StartShake ()
	{
		if (!shaking)
		{
			shaking = true;
		}
		yield return new WaitForSeconds(delay);
		shaking = false;
		transform.position = originalPos;
	}

	public bool isShaking()
	{
		return shaking;
	}
}
