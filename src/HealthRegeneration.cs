/*
 * Heals a player standing inside this trigger area at a fixed interval. OnTriggerEnter finds the
 * player's PlayerHealth and marks the area occupied. Update counts time while healing is possible,
 * and HealPlayer adds health, clamps it and triggers a sound and a UI refresh. Only one player is
 * tracked at a time, and OnTriggerExit clears it only when that same player leaves.
 */
using UnityEngine;

public class HealthRegeneration : MonoBehaviour
{
    [Header("Configuração da Cura")]

    [Tooltip("Quantidade de vida recuperada por segundo.")]
    public float healPerSecond = 1f;

    [Tooltip("Intervalo entre cada aplicação da cura, em segundos.")]
    public float healInterval = 1f;

    [Tooltip("Permite curar apenas até a vida máxima do jogador.")]
    public bool respectMaxHealth = true;


    [Header("Efeito Visual")]

    [Tooltip("Partícula que será ativada enquanto o jogador estiver sendo curado.")]
    public ParticleSystem healingEffect;


    [Header("Som")]

    [Tooltip("Som reproduzido a cada aplicação de cura.")]
    public AudioSource audioSource;

    [Tooltip("Som de cura.")]
    public AudioClip healSound;

    [Range(0f, 1f)]
    public float healVolume = 1f;


    [Header("Player")]

    [Tooltip("Tag utilizada pelo jogador.")]
    public string playerTag = "Player";


    /// <summary>
    /// Set by OnTriggerEnter and cleared by OnTriggerExit; null whenever no player is tracked.
    /// </summary>
    private PlayerHealth playerHealth;
    private float healTimer;
    private bool playerOnArea;


    private void Update()
    {
        if (!playerOnArea || playerHealth == null)
        {
            return;
        }

        // A dead player is not revived by the area.
        if (playerHealth.currentHealth <= 0)
        {
            return;
        }

        // While these checks block healing, the timer does not advance and keeps the value it had.
        if (respectMaxHealth &&
            playerHealth.currentHealth >= playerHealth.maxHealth)
        {
            return;
        }

        healTimer += Time.deltaTime;

        if (healTimer >= healInterval)
        {
            healTimer = 0f;
            HealPlayer();
        }
    }


    private void HealPlayer()
    {
        if (playerHealth == null)
        {
            return;
        }

        // Health is an int, so the per-interval amount is rounded with a floor of 1: 1 per second
        // at a 2 s interval gives 2, while 0.4 at 1 s rounds to 0 and becomes 1.
        int healAmount =
            Mathf.Max(
                1,
                Mathf.RoundToInt(healPerSecond * healInterval)
            );

        int healthBefore = playerHealth.currentHealth;

        playerHealth.currentHealth += healAmount;

        if (respectMaxHealth)
        {
            playerHealth.currentHealth =
                Mathf.Min(
                    playerHealth.currentHealth,
                    playerHealth.maxHealth
                );
        }

        if (playerHealth.currentHealth > healthBefore)
        {
            PlayHealSound();
            playerHealth.RefreshHealthUI();
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(playerTag))
        {
            return;
        }

        PlayerHealth foundPlayerHealth =
            other.GetComponent<PlayerHealth>();

        // Falls back to the parent so a collider on a child of the player object still counts.
        if (foundPlayerHealth == null)
        {
            foundPlayerHealth =
                other.GetComponentInParent<PlayerHealth>();
        }

        if (foundPlayerHealth == null)
        {
            return;
        }

        playerHealth = foundPlayerHealth;
        playerOnArea = true;
        // The timer restarts on entry, so the first heal comes one full interval after entering.
        healTimer = 0f;

        if (healingEffect != null)
        {
            healingEffect.Play();
        }
    }


    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag(playerTag))
        {
            return;
        }

        PlayerHealth foundPlayerHealth =
            other.GetComponent<PlayerHealth>();

        if (foundPlayerHealth == null)
        {
            foundPlayerHealth =
                other.GetComponentInParent<PlayerHealth>();
        }

        // A different player-tagged object leaving doesn't stop healing the tracked one; any
        // collider resolving to the tracked PlayerHealth does.
        if (foundPlayerHealth != playerHealth)
        {
            return;
        }

        playerOnArea = false;
        playerHealth = null;
        healTimer = 0f;

        if (healingEffect != null)
        {
            healingEffect.Stop();
        }
    }


    private void PlayHealSound()
    {
        if (audioSource != null && healSound != null)
        {
            audioSource.PlayOneShot(
                healSound,
                healVolume
            );
        }
    }
}
