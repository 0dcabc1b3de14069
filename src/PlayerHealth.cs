using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's health; HealthRegeneration heals it and then refreshes the bar.
/// </summary>
public class PlayerHealth : MonoBehaviour
{
    [Header("Vida")]
    public int maxHealth = 100;
    public int currentHealth = 100;

    [Header("UI")]
    public Slider healthBar;

    void Start()
    {
        RefreshHealthUI();
    }

    public void RefreshHealthUI()
    {
        if (healthBar != null)
        {
            healthBar.value = (float)currentHealth / maxHealth;
        }
    }
}
