/*
 * Counts beam hits on an object and flashes its material on each one. Each hit also shows a
 * camera-facing health bar that hides itself after a delay. When currentHits reaches maxHits, the
 * object awards points, swaps the looping particles for a burst, plays a bounce, and destroys
 * itself. TakeHit drives the flash, bar and completion coroutines, and the completed flag keeps
 * later hits and pending timers from touching the bar or material. Start caches the renderer,
 * camera, score manager and full bar width that these steps rely on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DamageableMaterial : MonoBehaviour
{
    [Header("Vida")]
    public int maxHits = 3;
    /// <summary>
    /// Counts up from zero and is never reset.
    /// </summary>
    private int currentHits;

    [Header("Pontuação")]
    public int pointsReward = 10;


    [Header("Materiais")]
    public Material oldMaterial;
    public Material newMaterial;

    [Header("Barra de Vida")]
    public RectTransform healthFill;
    public GameObject healthBar;
    public float hideBarDelay = 3f;
    public float healthBarHeight = 3f;

    [Header("Partículas")]
    public ParticleSystem completeFX;
    public ParticleSystem loopFX;

    [Header("Áudio")]
    public AudioSource audioSource;
    public AudioClip completeSound;
    public AudioClip hitSound;

    /// <summary>
    /// Fill width captured at Start, treated as full health.
    /// </summary>
    private float maxWidth;

    private Renderer rend;

    [Header("Efeito de Dano")]
    public Material flashMaterial;
    private Material originalMaterial;
    private Coroutine flashRoutine;
    public float flashDuration = 0.08f;

    private bool completed = false;
    private Coroutine hideRoutine;
    private Camera cam;

    private ScoreManager scoreManager;

    void Start()
    {
        // Reading rend.material gives this renderer its own material instance, and that is what a
        // flash restores.
        rend = GetComponentInChildren<Renderer>();

        if (rend != null)
            originalMaterial = rend.material;

        cam = Camera.main;
        scoreManager = FindFirstObjectByType<ScoreManager>();

        if (healthFill != null)
            maxWidth = healthFill.sizeDelta.x;

        if (healthBar != null)
            healthBar.SetActive(false);

        if (loopFX != null)
        {
            var main = loopFX.main;
            main.loop = true;
            loopFX.Play();
        }

        if (completeFX != null)
            completeFX.Stop();
    }

    /// <summary>
    /// Runs after the frame's Update calls, so the bar follows the object's position for that
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        UpdateHealthBarLookAtCamera();
    }

    void UpdateHealthBarLookAtCamera()
    {
        if (healthBar == null || !healthBar.activeSelf || cam == null)
            return;

        healthBar.transform.position =
            transform.position + Vector3.up * healthBarHeight;

        // Copying the camera's forward keeps the bar parallel to the view plane instead of aiming
        // it at the camera position.
        healthBar.transform.forward =
            cam.transform.forward;
    }

    public void TakeHit()
    {
        if (completed)
            return;

        currentHits++;

        if (audioSource != null && hitSound != null)
        {
            audioSource.PlayOneShot(hitSound);
        }

        // On rapid hits the old flash is stopped, so it cannot restore the original material
        // partway through the new flash.
        if (flashRoutine != null)
        StopCoroutine(flashRoutine);

        flashRoutine = StartCoroutine(FlashWhite());

        ShowHealthBar();
        UpdateBar();

        // Uses >=, so a maxHits of zero or less completes on the first hit. CompleteSequence sets
        // completed immediately, so later hits return early.
        if (currentHits >= maxHits)
        {
            StartCoroutine(CompleteSequence());
        }
    }

    void ShowHealthBar()
    {
        if (healthBar == null)
            return;

        healthBar.SetActive(true);

        // Restarting the timer keeps the bar visible until hideBarDelay seconds after the latest
        // hit.
        if (hideRoutine != null)
            StopCoroutine(hideRoutine);

        hideRoutine =
            StartCoroutine(HideBarRoutine());
    }

    IEnumerator HideBarRoutine()
    {
        yield return new WaitForSeconds(hideBarDelay);

        // Once completed, the bar is left to CompleteSequence.
        if (!completed && healthBar != null)
            healthBar.SetActive(false);
    }

    void UpdateBar()
    {
        if (healthFill == null) return;

        // The cast avoids integer division. With maxHits 3 and 2 hits, 1 - 2/3 ≈ 0.33, so the fill
        // is a third of maxWidth, and at 3 hits it is zero.
        float healthPercent =
            1f - ((float)currentHits / maxHits);

        healthFill.sizeDelta =
            new Vector2(maxWidth * healthPercent,
                        healthFill.sizeDelta.y);
    }
IEnumerator CompleteSequence()
{
    completed = true;

    // ⭐ ADICIONA PONTOS
    if (scoreManager != null)
    {
        scoreManager.AddPoints(pointsReward);
    }

    // Oculta barra
    if (healthBar != null)
        healthBar.SetActive(false);

    // Para loop
    if (loopFX != null)
    {
        // StopEmitting lets loop particles already alive finish instead of vanishing.
        loopFX.Stop(true,
            ParticleSystemStopBehavior.StopEmitting);
    }

    if (audioSource != null && completeSound != null)
    {
        audioSource.PlayOneShot(completeSound);
    }

    // Explosão
    if (completeFX != null)
    {
        var main = completeFX.main;
        main.loop = false;
        // Clear drops any leftover particles before the burst replays.
        completeFX.Clear();
        completeFX.Play();
    }

    // Bounce
    yield return StartCoroutine(BounceAnim());

    // Espera partículas
    if (completeFX != null)
    {
        // Destruction waits for the bounce and then for the burst's main duration.
        yield return new WaitForSeconds(
            completeFX.main.duration);
    }

    // Some com o objeto
    Destroy(gameObject);
}
    IEnumerator BounceAnim()
    {
        Vector3 original =
            transform.localScale;

        Vector3 bigger =
            original * 1.25f;

        float t;

        // Infla
        t = 0f;
        // The inflate and shrink phases each take about 0.12 s. Lerp clamps a last-frame t/0.12
        // above 1, and the final scale is reset to the original.
        while (t < 0.12f)
        {
            t += Time.deltaTime;
            transform.localScale =
                Vector3.Lerp(original,
                             bigger,
                             t / 0.12f);
            yield return null;
        }

        // Volta
        t = 0f;
        while (t < 0.12f)
        {
            t += Time.deltaTime;
            transform.localScale =
                Vector3.Lerp(bigger,
                             original,
                             t / 0.12f);
            yield return null;
        }

        transform.localScale = original;
    }

    IEnumerator FlashWhite()
    {
        if (rend == null || flashMaterial == null)
            yield break;

        rend.material = flashMaterial;
        yield return new WaitForSeconds(flashDuration);

        // If the object completed during the flash, the flash material stays on.
        if (!completed)
            rend.material = originalMaterial;
    }

}
