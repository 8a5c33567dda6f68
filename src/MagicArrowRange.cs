/*
 * Child trigger that keeps the parent MagicArrow's nearGoblins in step with the Player-tagged
 * colliders inside it, deciding whom HitTarget damages.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicArrowRange : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            GetComponentInParent<MagicArrow>().nearGoblins.Add(collision.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            GetComponentInParent<MagicArrow>().nearGoblins.Remove(collision.gameObject);
        }
    }
}
