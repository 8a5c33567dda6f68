using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton that plays the music and the effects by name. Each Sound gets its own
/// AudioSource, whose volume is the Sound's volume scaled by the music or the effects volume.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager audioManager;

    public List<Sound> sounds;
    public List<Sound> fxs;

    [Range(0f, 1f)]
    public float mainVolume = 1f;
    [Range(0f, 1f)]
    public float fxVolume = 1f;

    void Awake()
    {
        // The first instance survives scene loads; any copy created by reloading a scene destroys
        // itself before making sources.
        if (audioManager == null)
        {
            DontDestroyOnLoad(gameObject);
            audioManager = this;
        }
        else if (audioManager != this)
        {
            Destroy(gameObject);
            return;
        }
        CreateSources(sounds, mainVolume);
        CreateSources(fxs, fxVolume);
    }

    void CreateSources(List<Sound> aSounds, float aMainVolume)
    {
        foreach (Sound s in aSounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume * aMainVolume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
    }

    /// <summary>
    /// Returns the entry with that name, or null when the list holds none.
    /// </summary>
    Sound FindSound(List<Sound> aSounds, string aName)
    {
        foreach (Sound s in aSounds)
        {
            if (s.name == aName)
            {
                return s;
            }
        }
        return null;
    }

    /// <summary>
    /// Music plays one track at a time: the named track plays in place of the others.
    /// </summary>
    public void PlaySound(string aName)
    {
        Sound s = FindSound(sounds, aName);
        if (s != null)
        {
            StopAllSounds();
            s.source.Play();
        }
    }

    public bool IsPlayingSound(string aName)
    {
        Sound s = FindSound(sounds, aName);
        return s != null && s.source.isPlaying;
    }

    public void StopAllSounds()
    {
        foreach (Sound s in sounds)
        {
            s.source.Stop();
        }
    }

    public void PlayFx(string aName)
    {
        Sound s = FindSound(fxs, aName);
        if (s != null)
        {
            s.source.Play();
        }
    }

    public bool IsPlayingFx(string aName)
    {
        Sound s = FindSound(fxs, aName);
        return s != null && s.source.isPlaying;
    }

    public float GetMainVolume()
    {
        return mainVolume;
    }

    public float GetFxVolume()
    {
        return fxVolume;
    }

    public void AdjustMainVolumeSounds(float aVolume)
    {
        mainVolume = aVolume;
        foreach (Sound s in sounds)
        {
            s.source.volume = s.volume * mainVolume;
        }
    }

    public void AdjustMainVolumeFx(float aVolume)
    {
        fxVolume = aVolume;
        foreach (Sound s in fxs)
        {
            s.source.volume = s.volume * fxVolume;
        }
    }
}
