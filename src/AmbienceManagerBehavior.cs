using UnityEngine;

/// <summary>
/// Plays the ambience tracks on one looping source and stays across scene loads. Tagged "_amb" so
/// GardenLevelManager finds it instead of spawning another.
/// </summary>
public class AmbienceManagerBehavior : MonoBehaviour
{
    // tracks 1 to 8
    public AudioClip[] _ambiences;
    AudioSource _audio;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        _audio = GetComponent<AudioSource>();
        _audio.loop = true;
    }

    // a track that already plays goes on without a restart
    public void SetAmbience(int track)
    {
        AudioClip _clip = _ambiences[track - 1];
        if (_audio.clip == _clip && _audio.isPlaying)
        {
            return;
        }
        _audio.clip = _clip;
        _audio.Play();
    }
}
