using System.Linq;
using UnityEngine;

/// <summary>
/// The scene's sound player; clips are found by name.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioClip[] clips;

    AudioSource soundSource;
    AudioSource clipSource;

    void Awake()
    {
        instance = this;
        soundSource = gameObject.AddComponent<AudioSource>();
        clipSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Plays the clip once; calls may overlap.
    /// </summary>
    public void PlaySound(string name)
    {
        soundSource.PlayOneShot(clips.First(clip => clip.name == name));
    }

    /// <summary>
    /// Plays the clip on its own source; while it plays, a call for the same clip does not restart it.
    /// </summary>
    public void PlaySoundClip(string name, bool loop)
    {
        AudioClip clip = clips.First(c => c.name == name);
        if (clipSource.isPlaying && clipSource.clip == clip)
            return;
        clipSource.clip = clip;
        clipSource.loop = loop;
        clipSource.Play();
    }

    public void StopSoundClip()
    {
        clipSource.Stop();
    }
}
