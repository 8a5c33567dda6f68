/*
 * Ends the drink animation by clearing the Drink flag on this object's or a child's Animator.
 */
using UnityEngine;
public class StopDrinkChaman : MonoBehaviour
{
    private Animator anim;

    private void Start()
    {
        anim = GetComponentInChildren<Animator>();
    }
    public void StopDrink()
    {
        anim.SetBool("Drink", false);
    }
}
