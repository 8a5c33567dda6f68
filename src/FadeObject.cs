using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// It is a dynamic method, add a fade to the objects that are children. Like this we can finish this by adding any child object this method already has the order and effect when add
/// </summary>
public class FadeObject : MonoBehaviour
{
    // Serialized fields ---------------
    public float timeFade = 0.7f;

    // Private fields ------------------
    private List<GameObject> objectsToFade;
    Transform[] childTransforms;

	void Awake ()
    {
        // Children must be active at Awake to be collected, because inactive transforms are
        // skipped. Only objects present at that moment ever fade.
        gameObject.SetActive(true);
        childTransforms = GetComponentsInChildren<Transform>(false);
        objectsToFade = new List<GameObject>();
        for (int i = 0; i < childTransforms.Length; i++)
        {
            objectsToFade.Add(childTransforms[i].gameObject);
        }
    }

    void Start()
    {
        // Hidden right after collection until StartFadeIn is called.
        gameObject.SetActive(false);
    }

    void Update()
    {
    }

    // Coroutines ------------------------------------------------------
    private IEnumerator FadeInImage(Image aImage)
    {
        float t = 0;
        while (t <= 1)
        {
            // timeFade is a rate, not a duration. Example: 0.7 takes about 1.4 seconds to reach
            // full alpha.
            t += Time.deltaTime * timeFade;
            // The colour is forced to white, so any tint set on the Image or Text is replaced.
            aImage.color = new Color(1, 1, 1, t);
            yield return 0;
        }
    }

    private IEnumerator FadeInText(Text aText)
    {
        float t = 0;
        while (t <= 1)
        {
            t += Time.deltaTime * timeFade;
            aText.color = new Color(1, 1, 1, t);
            yield return 0;
        }
    }

    private IEnumerator FadeOut()
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime;
            yield return 0;
        }
    }

    // Methods ----------------
    /// <summary>
    /// Enter the fade in the image background and the text, this are the 2 principal, they are the first in being Created in the screen.
    /// </summary>
    public void StartFadeIn()
    {
        gameObject.SetActive(true);
        for (int i = 0; i < objectsToFade.Count; i++)
        {
            if(objectsToFade[i].GetComponent<Text>())
            {
                StartCoroutine(FadeInText(objectsToFade[i].GetComponent<Text>()));
            }
            else if (objectsToFade[i].GetComponent<Image>())
            {
                StartCoroutine(FadeInImage(objectsToFade[i].GetComponent<Image>()));
            }
        }
    }

    /// <summary>
    /// Set the fade Out on this and get out of the screen.
    /// </summary>
    public void StarFadeOut()
    {
        for (int i = 0; i < objectsToFade.Count; i++)
        {
            if (objectsToFade[i].GetComponent<Text>())
            {
                // Alpha is reset to 0 at once, so the next StartFadeIn begins from transparent.
                objectsToFade[i].GetComponent<Text>().color = new Color(1, 1, 1, 0);
            }
            else if (objectsToFade[i].GetComponent<Image>())
            {
                objectsToFade[i].GetComponent<Image>().color = new Color(1, 1, 1, 0);
            }
        }
        gameObject.SetActive(false);
    }
}
