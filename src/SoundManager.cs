/*
 * Plays named clips from Resources "Sound/" as one-shots on one AudioSource on its own object, so
 * overlapping sounds mix; a missing clip logs an error and plays nothing.
 */
using UnityEngine;

/// <summary>
/// 音效：Resources "Sound/NAME" 在自己的 AudioSource 上播放
/// </summary>
public class SoundManager : SingletonMonoBehavior<SoundManager>
{
    private AudioSource audioSource;

    void Awake()
    {
        audioSource = gameObject.AddMissingComponent<AudioSource>();
    }

    public void PlaySound(string name)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sound/" + name);
        if (clip == null)
        {
            Debug.LogError("no sound:" + name);
            return;
        }
        audioSource.PlayOneShot(clip);
    }
}
