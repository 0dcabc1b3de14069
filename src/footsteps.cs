/*
 * Plays a random footstep clip with slight pitch variation each time PlayFootstep is called.
 */
using UnityEngine;

public class Footsteps : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] footstepSounds;

    public void PlayFootstep()
    {
        Debug.Log("Passo executado!");
        if (footstepSounds.Length == 0) return;

        // The integer Range excludes its max, so every index is valid.
        int random = Random.Range(0, footstepSounds.Length);
        audioSource.pitch = Random.Range(0.95f, 1.05f);
        audioSource.PlayOneShot(footstepSounds[random]);
    }
}
