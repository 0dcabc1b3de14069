/*
 * Counts a match down from startMinutes and refreshes an mm:ss label every frame while isRunning
 * is set. One-shot audio cues each play once, each guarded by its own flag: a start clip after
 * startAudioDelay seconds, then clips at half time, at 7 seconds left and at 2 seconds left. When
 * the count reaches zero, the next frame calls EndTimer, which stops the count and loads the
 * "TelaPontos" scene. Other scripts can pause, resume or refill the count through the public
 * methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;

public class GameTimer : MonoBehaviour
{
    [Header("UI")]
    public TextMeshProUGUI timerText;

    [Header("Tempo")]
    public float startMinutes = 1f;

    private float currentTime;
    private float initialTime;
    private bool isRunning = true;
    private bool halfTimePlayed;
    private bool last10SecondsPlayed;
    private bool FinalSucessAudioPlayed;
    public float startAudioDelay = 5f;

    [Header("Áudios")]
    public AudioSource audioSource;
    public AudioClip startAudio;
    public AudioClip halfTimeAudio;
    public AudioClip last10SecondsAudio;
    public AudioClip FinalSucessAudio;

    void Start()
    {
        currentTime = startMinutes * 60f;
        // Kept as the reference for the half-time cue; with startMinutes 1 it is 60, so that cue
        // fires at 30 seconds left.
        initialTime = currentTime;

        UpdateTimerUI();

        StartCoroutine(PlayStartAudio());
    }

    IEnumerator PlayStartAudio()
    {
        yield return new WaitForSeconds(startAudioDelay);

        if (audioSource != null && startAudio != null)
        {
            audioSource.PlayOneShot(startAudio);
        }
    }

    void Update()
    {
        if (!isRunning)
            return;

        if (currentTime > 0)
        {
            currentTime -= Time.deltaTime;

            // Clamps a frame that overshoots so the label shows 00:00 rather than a negative time;
            // the else branch then ends the timer on the following frame.
            if (currentTime < 0)
                currentTime = 0;

            UpdateTimerUI();

            // Áudio na metade do tempo
            if (!halfTimePlayed && currentTime <= initialTime / 2f)
            {
                halfTimePlayed = true;

                if (audioSource != null && halfTimeAudio != null)
                {
                    audioSource.PlayOneShot(halfTimeAudio);
                }
            }

            // This check runs before the 7-second one, so one long frame that drops below 2
            // seconds starts both clips together.
            if (!FinalSucessAudioPlayed && currentTime <= 2f)
            {
                FinalSucessAudioPlayed = true;

                if (audioSource != null && FinalSucessAudio != null)
                {
                    audioSource.PlayOneShot(FinalSucessAudio);
                }
            }

            // Áudio nos 7 segundos finais
            if (!last10SecondsPlayed && currentTime <= 7f)
            {
                last10SecondsPlayed = true;

                if (audioSource != null && last10SecondsAudio != null)
                {
                    audioSource.PlayOneShot(last10SecondsAudio);
                }
            }
        }
        else
        {
            EndTimer();
        }
    }

    void UpdateTimerUI()
    {
        // For 75.9 seconds, minutes is 1 and seconds is 15, shown as 01:15.
        int minutes = Mathf.FloorToInt(currentTime / 60f);
        int seconds = Mathf.FloorToInt(currentTime % 60f);

        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    void EndTimer()
    {
        isRunning = false;

        Debug.Log("Tempo acabou!");

        // Troca de cena ao final
        SceneManager.LoadScene("TelaPontos");
    }

    public void StopTimer()
    {
        isRunning = false;
    }

    public void StartTimer()
    {
        isRunning = true;
    }

    public void ResetTimer()
    {
        currentTime = startMinutes * 60f;
        UpdateTimerUI();
    }

    public float GetRemainingTime()
    {
        return currentTime;
    }
}
