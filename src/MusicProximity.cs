/*
 * Swaps looping background music when an object with the player tag enters or leaves this object's
 * trigger collider, fading through silence. Trigger events flip playerInside and call ChangeMusic,
 * which cancels any running fade and starts ChangeMusicWithFade; that coroutine fades out, swaps
 * the clip, then fades in to the volume recorded in Start.
 */
using UnityEngine;
using System.Collections;

public class MusicProximity : MonoBehaviour
{
    [Header("Jogador")]
    public string playerTag = "Player";

    [Header("Músicas")]
    public AudioSource audioSource;
    public AudioClip musicNormal;
    public AudioClip musicProximity;

    [Header("Configurações")]
    public float fadeDuration = 1f;

    private bool playerInside = false;
    private Coroutine fadeCoroutine;
    /// <summary>
    /// Target level for every fade-in, read once in Start from the source's initial volume; it
    /// stays 0 if no source is assigned.
    /// </summary>
    private float musicVolume;

    void Start()
    {
        if (audioSource != null)
            musicVolume = audioSource.volume;

        if (audioSource != null && musicNormal != null)
        {
            audioSource.clip = musicNormal;
            audioSource.loop = true;
            audioSource.Play();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(playerTag))
            return;

        // Ignores an enter while already inside, so a repeated event doesn't restart the fade.
        if (!playerInside)
        {
            playerInside = true;
            ChangeMusic(musicProximity);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag(playerTag))
            return;

        if (playerInside)
        {
            playerInside = false;
            ChangeMusic(musicNormal);
        }
    }

    private void ChangeMusic(AudioClip newMusic)
    {
        // With a null clip nothing changes, though the caller has already flipped playerInside.
        if (audioSource == null || newMusic == null)
            return;

        // Only one fade runs at a time; stopping the old one leaves the volume wherever it had
        // reached.
        if (fadeCoroutine != null)
            StopCoroutine(fadeCoroutine);

        fadeCoroutine = StartCoroutine(ChangeMusicWithFade(newMusic));
    }

    private IEnumerator ChangeMusicWithFade(AudioClip newMusic)
    {
        // Fades out from where a fade cut short left the volume; fades back in to the music's own level.
        float startVolume = audioSource.volume;
        // If fadeDuration is 0 or less neither loop runs, so the clip swaps and the volume jumps
        // to musicVolume in the same frame.
        float timer = 0f;

        // Fade Out
        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(startVolume, 0f, timer / fadeDuration);
            yield return null;
        }

        audioSource.volume = 0f;
        audioSource.clip = newMusic;
        audioSource.Play();

        timer = 0f;

        // Fade In
        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(0f, musicVolume, timer / fadeDuration);
            yield return null;
        }

        // Snaps to the music's own level; with fadeDuration 1 and 0.4s frames, the last step
        // overshoots the timer and clamps.
        audioSource.volume = musicVolume;
    }
}
