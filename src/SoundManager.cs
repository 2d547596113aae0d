/*
 * Plays named sound effects on a small pool of audio sources. Start creates five AudioSource
 * components on this GameObject, and the name-to-clip table comes from the serialized list.
 * PlayClip finds the named entry and hands it to the first idle source, and does nothing if the
 * name is unknown or all five sources are busy.
 */
using Assets.Scripts.Controller;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class SoundClip
{
    /// <summary>
    /// Lookup key used by PlayClip, as in the "Place" clip that Job.DoWork requests.
    /// </summary>
    public string Name;
    public AudioClip AudioClip;
    public float Volume;
}

public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;

    public static SoundManager Instance { get { return _instance; } }

    [SerializeField]
    List<SoundClip> sounds = new List<SoundClip>();
    List<AudioSource> audios = new List<AudioSource>();

    private void Start()
    {
        if (_instance != null)
        {
            Debug.Log("A SoundManager already exists! I am exiting.");
            Destroy(this.gameObject);
            return;
        }
        _instance = this;

        // Five sources, so at most five clips can sound at once.
        for (int i = 0; i < 5; i++)
        {
            AudioSource audio = gameObject.AddComponent<AudioSource>();
            audio.playOnAwake = false;
            audios.Add(audio);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayClip(string Name)
    {
        SoundClip sound = null;
        // Names are matched exactly, and the first entry wins when a name appears more than once.
        foreach (SoundClip s in sounds)
        {
            if(s.Name == Name)
            {
                sound = s;
                break;
            }
        }

        if(sound == null)
        {
            return;
        }
        AudioSource audioSource = null;
        foreach (AudioSource a in audios)
        {
            if (!a.isPlaying)
            {
                audioSource = a;
                break;
            }
        }

        // With every source busy, the request is dropped instead of cutting off a sound that is
        // playing.
        if (audioSource == null)
        {
            return;
        }
        audioSource.clip = sound.AudioClip;
        audioSource.volume = sound.Volume;
        audioSource.Play();

    }
}
