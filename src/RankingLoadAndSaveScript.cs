/*
 * Serializable containers for ranking entries: a name and a score as strings, grouped in an array.
 */
using UnityEngine;
using UnityEngine.Networking;
using TMPro;

[System.Serializable]
public class RankingData
{
    public string nome;
    public string pontos;
}

[System.Serializable]
public class RankingList
{
    public RankingData[] items;
}
