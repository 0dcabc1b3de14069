/*
 * Posts a single score to the online server; if the request fails, it stores the score with
 * OfflineRankingManager for a later sync.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class OnlineScore : MonoBehaviour
{
    /// <summary>
    /// Must be run with StartCoroutine; onComplete is called only after a successful upload and a
    /// one-second delay, and not when the score is kept offline.
    /// </summary>
    public IEnumerator SaveScore(string nome, int pontos, System.Action onComplete)
    {
        WWWForm form = new WWWForm();
        form.AddField("nome", nome);
        form.AddField("pontos", pontos);

        using UnityWebRequest www = UnityWebRequest.Post("https://scores.example/save_score.php", form);
        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.Success)
        {
            Debug.Log("Score enviado.");
            yield return new WaitForSeconds(1f);
            onComplete?.Invoke();
        }
        else
        {
            OfflineRankingManager.SaveOfflineScore(nome, pontos);
            Debug.Log("Sem internet. Score salvo localmente.");
        }
    }
}
