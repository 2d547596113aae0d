/*
 * Plays a random song from a serialized list whenever the audio source is idle, and lets other
 * code start a named song. A single instance is kept in the static Instance, and a later copy
 * destroys its own game object in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour
{
    private static MusicManager _instance;
    public static MusicManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private AudioSource audioSource;

    [SerializeField] private List<SoundClip> songs = new List<SoundClip>();

    // Use this for initialization
    void Start()
    {
        if (_instance != null)
        {
            Debug.Log("A MessageDropper already exists! I am exiting.");
            Destroy(gameObject);
            return;
        }

        _instance = this;

        audioSource = GetComponent<AudioSource>();

        if (audioSource == null)
        {
            // Adds an AudioSource when the object has none, so PlaySong and Update have one to
            // use.
            audioSource = this.gameObject.AddComponent<AudioSource>();
        }
    }

    void Update()
    {
        if (!audioSource.isPlaying && songs.Count > 0)
        {
            // Range with integer bounds excludes the maximum, so the index runs from 0 to Count -
            // 1. Songs start without looping, so the first idle frame after one ends picks
            // another.
            int index = UnityEngine.Random.Range(0, songs.Count);
            PlaySong(songs[index].Name, false);
        }
    }

    /// <summary>
    /// Plays the first song whose Name matches, and does nothing for an unknown name or a missing
    /// source. With loop true the source never goes idle, so Update stops picking songs.
    /// </summary>
    public void PlaySong(string Name, bool loop=false)
    {
        SoundClip song = null;

        foreach (SoundClip sc in songs)
        {
            if (sc.Name == Name)
            {
                song = sc;
                break;
            }
        }

        if (song == null)
        {
            return;
        }

        if (audioSource == null)
        {
            return;
        }

        audioSource.clip = song.AudioClip;
        audioSource.loop = loop;
        audioSource.volume = song.Volume;
        audioSource.Play();
    }
}
