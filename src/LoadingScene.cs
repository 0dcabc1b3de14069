/*
 * Fills a progress bar and a percentage label over loadingTime seconds, one step per frame, then
 * holds at 100% for one second and loads the "Cidade_Desktop" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class LoadingScene : MonoBehaviour
{
    public Slider progressBar;
    public TextMeshProUGUI percentText;

    public float loadingTime = 5f;

    IEnumerator Start()
    {
        progressBar.value = 0f;

        float timer = 0f;

        while (timer < loadingTime)
        {
            timer += Time.deltaTime;

            // Clamp01 stops the last frame's overshoot from pushing the bar past full; with
            // loadingTime 5, 2.5 seconds shows 50%.
            float progress = Mathf.Clamp01(timer / loadingTime);
            progressBar.value = progress;

            // Atualiza o texto da porcentagem
            if (percentText != null)
            {
                percentText.text = Mathf.RoundToInt(progress * 100).ToString() + "%";
            }

            yield return null;
        }

        progressBar.value = 1f;

        if (percentText != null)
        {
            percentText.text = "100%";
        }

        yield return new WaitForSeconds(1f);

        SceneManager.LoadScene("Cidade_Desktop");
    }
}
