using UnityEngine;

/// <summary>
/// Plays one-shot and looping sounds on objects, under the game's sound settings.
/// </summary>
public static class AudioManager
{
    /// <summary>
    /// Plays the clip from the target's AudioSource, with an AudioOptions of type "Sound" on the
    /// target so the sound settings apply. No clip: nothing.
    /// </summary>
    public static void PlaySoundOnTarget(GameObject source, GameObject target, AudioClip clip, bool loop)
    {
        if (clip == null)
        {
            return;
        }

        //AudioOptions requires an AudioSource, so adding it adds the source too
        AudioOptions options = target.GetComponent<AudioOptions>();
        if (options == null)
        {
            options = target.AddComponent<AudioOptions>();
        }
        options.AudioTypeName = "Sound";

        AudioSource audioSource = target.GetComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.loop = loop;
        audioSource.Play();
    }
}
