using UnityEngine;
using TMPro;

/// <summary>
/// Keeps the match's points; DamageableMaterial adds a target's reward when it breaks.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    [Header("UI")]
    public TextMeshProUGUI scoreText;

    [Header("Pontuação")]
    public int points;

    void Start()
    {
        UpdateScoreUI();
    }

    public void AddPoints(int amount)
    {
        points += amount;
        UpdateScoreUI();
    }

    void UpdateScoreUI()
    {
        if (scoreText != null)
        {
            scoreText.text = "Pontos: " + points;
        }
    }
}
