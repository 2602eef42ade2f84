/*
 * Plays one clip at a time on this object's AudioSource, and each call replaces the clip.
 * PlaySingle resets the pitch to 1 so that a pitch left by RandomizeSfx does not carry over;
 * RandomizeSfx picks a pitch between 0.95 and 1.05.
 */
using UnityEngine;

public class SoundManagerScript : MonoBehaviour
{
    public static SoundManagerScript instance;

    public float lowPitchRange = 0.95f;
    public float highPitchRange = 1.05f;

    void Awake()
    {
        instance = this;
    }

    public void PlaySingle(AudioClip clip)
    {
        AudioSource source = GetComponent<AudioSource>();
        source.pitch = 1f;
        source.clip = clip;
        source.Play();
    }

    public void RandomizeSfx(AudioClip clip)
    {
        AudioSource source = GetComponent<AudioSource>();
        source.pitch = Random.Range(lowPitchRange, highPitchRange);
        source.clip = clip;
        source.Play();
    }
}
