/*
 * Stores scores waiting to be sent, and the last downloaded ranking, in PlayerPrefs as JSON
 * strings. Each call reads, changes and writes back the whole pending list. The list is wrapped in
 * OfflineScoreList because JsonUtility serializes objects rather than bare lists.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class OfflineScore
{
    public string nome;
    public int pontos;
}

[System.Serializable]
public class OfflineScoreList
{
    public List<OfflineScore> scores = new List<OfflineScore>();
}


public static class OfflineRankingManager
{
    private const string OFFLINE_KEY = "OfflineScores";
    private const string RANKING_CACHE_KEY = "RankingCache";

    public static void SaveOfflineScore(string nome, int pontos)
    {
        OfflineScoreList lista = GetOfflineScores();

        lista.scores.Add(new OfflineScore
        {
            nome = nome,
            pontos = pontos
        });

        string json = JsonUtility.ToJson(lista);

        PlayerPrefs.SetString(OFFLINE_KEY, json);
        PlayerPrefs.Save();
    }

    public static OfflineScoreList GetOfflineScores()
    {
        // The default yields an empty list when nothing has been saved yet.
        string json = PlayerPrefs.GetString(OFFLINE_KEY, "{\"scores\":[]}");

        return JsonUtility.FromJson<OfflineScoreList>(json);
    }

    public static void ClearOfflineScores()
    {
        PlayerPrefs.DeleteKey(OFFLINE_KEY);
    }

    // Removes the first scores of the stored list, leaving any saved after them.
    public static void RemoveOfflineScores(int count)
    {
        OfflineScoreList lista = GetOfflineScores();
        // count must be between zero and the number of stored scores, or RemoveRange throws; zero
        // leaves the list unchanged.
        lista.scores.RemoveRange(0, count);
        PlayerPrefs.SetString(OFFLINE_KEY, JsonUtility.ToJson(lista));
        PlayerPrefs.Save();
    }

    public static void SaveRankingCache(string json)
    {
        PlayerPrefs.SetString(RANKING_CACHE_KEY, json);
        PlayerPrefs.Save();
    }

    public static string GetRankingCache()
    {
        // Returns an empty string when no ranking has been cached.
        return PlayerPrefs.GetString(RANKING_CACHE_KEY, "");
    }
}
