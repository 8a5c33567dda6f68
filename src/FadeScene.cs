/*
 * Fades a full-screen black Image. On start, alpha drops from 1 to 0 over about one second, and
 * FadeTo raises alpha from 0 to 1 over about one second before loading the named scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FadeScene : MonoBehaviour {

    public Image image;

    // Use this for initialization
    void Start () {

        StartCoroutine(FadeIn());
	}
    public void FadeTo(string aScene)
    {
        StartCoroutine(FadeOut(aScene));
    }

    IEnumerator FadeIn()
    {
        float t = 1f;
        while (t > 0f)
        {
            t -= Time.deltaTime;
            image.color = new Color(0f, 0f, 0f, t);
            yield return 0;
        }
    }

    IEnumerator FadeOut(string aScene)
    {
        float t = 0f;
        while (t<1)
        {
            t += Time.deltaTime;
            image.color = new Color(0f, 0f, 0f, t);
            yield return 0;
            
        }
        // The load waits until alpha reaches 1, so the screen is fully black when the scene
        // switches.
        SceneManager.LoadScene(aScene);
    }


}
