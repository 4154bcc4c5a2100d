using UnityEngine;

/// <summary>
/// Plays death and jump clips through one AudioSource; the clip is assigned even when muted, and
/// SoundOn gates only playback.
/// </summary>
public class SoundController : MonoBehaviour
{
    public bool SoundOn = true;
    public AudioClip deathSound;
    public AudioClip jumpSound;
    public AudioSource Sound;

    public void DeathSoundPlay()
    {
        Sound.clip = deathSound;
        if(SoundOn)
            Sound.Play();
    }

    public void JumpSoundPlay()
    {
        Sound.clip = jumpSound;
        if (SoundOn)
            Sound.Play();
    }
}
