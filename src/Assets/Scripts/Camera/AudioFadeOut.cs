/*
 * Coroutine that fades an AudioSource to silence, stops it, then restores its starting volume so
 * the source can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AudioFadeOut
{
    public static IEnumerator FadeOut (AudioSource audioSource, float FadeTime) {
        float startVolume = audioSource.volume;
        Debug.Log("fade0ut");
        while (audioSource.volume > 0) {
            // Each frame removes dt/FadeTime of the start volume, so FadeTime 1.0 silences it in
            // about one second.
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;

            yield return null;
        }

        audioSource.Stop ();
        Debug.Log("fadoutstop");
        audioSource.volume = startVolume;
    }
}
