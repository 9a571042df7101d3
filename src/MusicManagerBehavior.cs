using UnityEngine;

/// <summary>
/// Plays the scene's music on the GameController's looping source once a letter opens.
/// </summary>
public class MusicManagerBehavior : MonoBehaviour
{
    AudioSource _audio;

    void Awake()
    {
        _audio = GetComponent<AudioSource>();
    }

    public void playMusic()
    {
        _audio.loop = true;
        _audio.Play();
    }
}
