/*
 * Shows the online ranking in a text field and, on start, tries to upload scores that were saved
 * offline. GetRanking downloads the ranking JSON, caches it through OfflineRankingManager and
 * displays it, falling back to the cached copy when the request fails. SyncOfflineScores posts
 * pending scores one by one and removes those already sent from storage. Both coroutines start
 * together, so the ranking request doesn't wait for the upload.
 */
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using System.Collections;

public class OnlineLeaderboard : MonoBehaviour
{
    public TextMeshProUGUI rankingText;
    private string url = "https://scores.example/get_score.php";

    void Start()
    {
        StartCoroutine(SyncOfflineScores());
        StartCoroutine(GetRanking());
    }

    public void RefreshLeaderboard()
    {
        Debug.Log("RefreshLeaderboard executado");

        StartCoroutine(GetRanking());
    }

    void ShowRanking(string json)
    {
        RankingList ranking =
            JsonUtility.FromJson<RankingList>(json);

        rankingText.text = "";

        // The text is rebuilt from scratch each time and numbered from 1, so item 0 appears as "1.
        // name - points" on its own line.
        for (int i = 0; i < ranking.items.Length; i++)
        {
            RankingData item =
                ranking.items[i];

            rankingText.text +=
                (i + 1) + ". " +
                item.nome + " - " +
                item.pontos + "\n";
        }
    }

    IEnumerator GetRanking()
    {
        using UnityWebRequest www =
            UnityWebRequest.Get(url);

        yield return www.SendWebRequest();

        if (www.result ==
            UnityWebRequest.Result.Success)
        {
            string json =
                www.downloadHandler.text;

            // Only successful responses are cached, so a failed request never overwrites the last
            // ranking received.
            OfflineRankingManager.SaveRankingCache(json);

            ShowRanking(json);
        }
        else
        {
            Debug.Log("Sem conexão. Carregando cache local.");

            string cache =
                OfflineRankingManager.GetRankingCache();

            if (!string.IsNullOrEmpty(cache))
            {
                ShowRanking(cache);
            }
            else
            {
                rankingText.text =
                    "Nenhum ranking disponível.";
            }
        }
    }

    IEnumerator SyncOfflineScores()
    {
        OfflineScoreList lista =
            OfflineRankingManager.GetOfflineScores();

        if (lista.scores.Count == 0)
            yield break;

        // Stays true only if every pending score was accepted, in which case the whole stored list
        // is cleared.
        bool tudoEnviado = true;

        foreach (OfflineScore score in lista.scores)
        {
            WWWForm form = new WWWForm();

            form.AddField("nome", score.nome);
            form.AddField("pontos", score.pontos);

            using UnityWebRequest www =
                UnityWebRequest.Post(
                    "https://scores.example/save_score.php",
                    form
                );

            yield return www.SendWebRequest();

            // Stops at the first failure: with three pending scores and the second failing, index
            // 1 removes only the first, leaving two for the next sync.
            if (www.result != UnityWebRequest.Result.Success)
            {
                tudoEnviado = false;
                // Keeps only the scores not yet sent, so those already sent aren't sent again.
                OfflineRankingManager.RemoveOfflineScores(lista.scores.IndexOf(score));
                break;
            }
        }

        if (tudoEnviado)
        {
            OfflineRankingManager.ClearOfflineScores();

            Debug.Log("Scores sincronizados.");
        }
    }
}
