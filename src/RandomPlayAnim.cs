using UnityEngine;

/// <summary>
/// Plays the animation of the sprite again after a pause; it was added to the scenario so that a flame looks alive
/// </summary>
public class RandomPlayAnim : MonoBehaviour
{
    private Animator anim;
    private float timer;

	void Start ()
    {
        anim = GetComponent<Animator>();
	}
	
	void Update ()
    {
		// Reads the Play parameter, so the animation clip has to set it back to false by calling
		// StopAnimation for the 3 second pause to happen.
		if (!anim.GetBool("Play"))
        { // if is not playing the anim
            timer += Time.deltaTime;
            if (timer >= 3)
            { // if the anim paused enough time (3 secs)
                timer = 0;
                PlayAnimation(); // we play it again
            }
        }
	}

    /// <summary>
    /// Set Play on false cancel this sprite animation.
    /// </summary>
    public void StopAnimation()
    {
        anim.SetBool("Play", false);
    }

    /// <summary>
    /// Set Play on True so that the animation can happen.
    /// </summary>
    public void PlayAnimation()
    {
        anim.SetBool("Play", true);
    }
}
