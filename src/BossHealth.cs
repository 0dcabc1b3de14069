/*
 * Tracks a boss's health. A collider tagged damageTag deals a hit when it enters the trigger and
 * further hits while it stays inside, spaced by invulnerabilityTime. At zero health it fires
 * OnDeath and destroys the object.
 */
using UnityEngine;
using UnityEngine.Events;

public class BossHealth : MonoBehaviour
{
    [Header("Vida")]
    public int maxHealth = 20;

    [SerializeField]
    private int currentHealth;

    [Header("Dano")]
    public string damageTag = "ChestBeam2";
    public int damagePerHit = 1;
    public float invulnerabilityTime = 0.25f;

    [Header("Efeitos")]
    public ParticleSystem hitParticles;

    [Header("Eventos")]
    public UnityEvent OnDeath;

    private float lastHitTime;

    void Start()
    {
        currentHealth = maxHealth;
    }

    /// <summary>
    /// Entry always deals damage, without checking the invulnerability window.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(damageTag))
        {
            TakeDamage(damagePerHit);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag(damageTag))
        {
            // TakeDamage records lastHitTime, so with 0.25 s a collider that stays inside deals
            // one hit every 0.25 s.
            if (Time.time - lastHitTime >= invulnerabilityTime)
            {
                TakeDamage(damagePerHit);
            }
        }
    }

    public void TakeDamage(int damage)
    {
        lastHitTime = Time.time;

        currentHealth -= damage;

        Debug.Log("Vida Boss: " + currentHealth);

        if (hitParticles != null)
        {
            hitParticles.Play();
        }

        if (currentHealth <= 0)
        {
            currentHealth = 0;
            Die();
        }
    }

    void Die()
    {
        Debug.Log("Boss derrotado!");

        // Listeners run before Destroy, while this object still exists.
        OnDeath.Invoke();

        Destroy(gameObject);
    }

    public int GetHealth()
    {
        return currentHealth;
    }

    public float GetHealthPercent()
    {
        // Cast to float so the result is a fraction: 5 of 20 gives 0.25.
        return (float)currentHealth / maxHealth;
    }
}
