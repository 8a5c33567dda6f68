using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes the heart of the HUD pop when life is lost: when the current life is lower than the last life, the icon is scaled up and back.
/// </summary>
public class ScaleHeartEffect : MonoBehaviour {
	//References
	private LevelState levelState;

	//Public
	public float lastLife = 0f;

	//Serialized fields
	private float scaleDuration = 0.15f;
	private Vector3 originalScale;

	// Use this for initialization
	void Awake ()
	{
		levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
	}
	void Start ()
	{
		//This one gets the last life from the LevelState
		lastLife = LevelState.levelLife;
		originalScale = transform.localScale;

	}
	
	// Update is called once per frame
	void Update ()
	{

		//if the current life is lower than the last life, it animates ...
		if (LevelState.levelLife < lastLife)
		{
			// A second loss during the animation starts another coroutine; the copies fight over
			// the scale, and each ends at the heart's own size.
			StartCoroutine(ScaleObject());
			lastLife = LevelState.levelLife;
		}
	}

	/// <summary>
	/// This coroutine animates with a lerp and a float the scale of said object. It is a small animation that is displayed when life is lost.
	/// </summary>
	private System.Collections.IEnumerator ScaleObject()
	{
		Vector3 actualScale = originalScale;
		Vector3 targetScale = new Vector3(1.2f, 1.2f, 1.2f);
		float t = 0f;
		while (t < 1f)
		{
			transform.localScale = Vector3.Lerp(actualScale, targetScale, t);
			yield return null;
			t += Time.deltaTime / scaleDuration;
		}
		t = 0;
		while (t < 1f)
		{
			transform.localScale = Vector3.Lerp(targetScale, actualScale, t);
			yield return null;
			t += Time.deltaTime / scaleDuration;
		}
		transform.localScale = actualScale;
	}
}
