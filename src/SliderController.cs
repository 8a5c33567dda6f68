using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Volume slider that drives the music or the effects volume, depending on mainSound.
/// </summary>
public class SliderController : MonoBehaviour
{
    public bool mainSound;
    Slider mainSlider;
    AudioManager audioManager;

    void Start()
    {
        //Set initial value of the element.
        mainSlider = GetComponent<Slider>();
        // The listener is added before the initial value is set, so setting it can fire
        // ValueChangeCheck and reapply the current volume.
        mainSlider.onValueChanged.AddListener(delegate { ValueChangeCheck(); });
        // This must be assigned before the value below is set, because ValueChangeCheck uses it.
        audioManager = FindObjectOfType<AudioManager>();

        //Set initial value of Slider from the current volume.
        if (mainSound)
        {
            mainSlider.value = FindObjectOfType<AudioManager>().GetMainVolume();
        }
        else
        {
            mainSlider.value = FindObjectOfType<AudioManager>().GetFxVolume();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ValueChangeCheck()
    {
        //Each time the value is updated, apply it to the volume.
        if (mainSound)
        {
            audioManager.AdjustMainVolumeSounds(mainSlider.value);
        }
        else
        {
            audioManager.AdjustMainVolumeFx(mainSlider.value);
        }
    }
}
