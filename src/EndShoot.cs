using UnityEngine;

/// <summary>
/// Small component used to cancel the shooting animation when it is performed and go back into Idle.
/// </summary>
public class EndShoot : MonoBehaviour
{
    private Animator anim;

	void Start()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Sets the Shoot parameter of the animator to false, so that the animation returns to Idle.
    /// </summary>
    public void ShootEnd()
    {
        // Meant to be called from an animation event at the end of the shoot clip.
        anim.SetBool("Shoot", false);
    }
}
