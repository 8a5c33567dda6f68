using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies a pop effect when the object appears on the screen: it scales up to 2 and goes back to its scale.
/// </summary>
public class ScaleEffect : MonoBehaviour {
    // Serialized field
    private float scaleDuration = 0.25f;

    // Use this for initialization
    void Start () {
        // Runs once, when the object first starts; reactivating it later does not replay the
        // effect.
        StartCoroutine(ScaleObject());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private IEnumerator ScaleObject()
    {
        Vector3 actualScale = transform.localScale;
        // The target scale is absolute, so an object that starts larger than 2 shrinks first.
        Vector3 targetScale = new Vector3(2f, 2f, 2f);
        float t = 0f;
        while (t < 1f)
        {
            transform.localScale = Vector3.Lerp(actualScale, targetScale, t);
            yield return null;
            // t is increased after the yield, so the last frame stops just short of the target; no
            // final assignment snaps the scale back exactly.
            t += Time.deltaTime / scaleDuration;
        }
        t = 0;
        while (t < 1f)
        {
            transform.localScale = Vector3.Lerp(targetScale, actualScale, t);
            yield return null;
            t += Time.deltaTime / scaleDuration;
        }
    }
}
