/*
 * Makes an object hover up and down around its start position and pulse its scale, recomputing
 * both from Time.time each frame so the values never drift.
 */
using UnityEngine;

public class BossIdle : MonoBehaviour
{
    [Header("Flutuação")]
    public float hoverHeight = 0.5f;
    public float hoverSpeed = 1f;

    [Header("Respiração")]
    public float breathingAmount = 0.05f;
    public float breathingSpeed = 2f;

    Vector3 startPosition;
    Vector3 originalScale;

    void Start()
    {
        startPosition = transform.position;
        originalScale = transform.localScale;
    }

    void Update()
    {
        float hover = Mathf.Sin(Time.time * hoverSpeed) * hoverHeight;
        transform.position = startPosition + Vector3.up * hover;

        // Scale is multiplied: with original scale 2 and amount 0.05 it swings between 1.9 and
        // 2.1.
        float breath = 1f + Mathf.Sin(Time.time * breathingSpeed) * breathingAmount;
        transform.localScale = originalScale * breath;
    }
}
