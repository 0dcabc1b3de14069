/*
 * Shows a smoothed frame rate each frame, coloured green, yellow or red by threshold.
 */
using UnityEngine;
using TMPro;

public class FPSCounter : MonoBehaviour
{
    public TextMeshProUGUI fpsText;

    private float deltaTime = 0f;

    void Update()
    {
        // soma suave (não pula valores)
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

        // deltaTime moves 10% toward each new unscaled frame time. Since it starts at zero, the
        // first readings come out far too high.
        float fps = 1.0f / deltaTime;

        fpsText.text = "FPS: " + Mathf.RoundToInt(fps);

        // opcional: muda cor dependendo do FPS
        if (fps >= 50)
            fpsText.color = Color.green;
        else if (fps >= 30)
            fpsText.color = Color.yellow;
        else
            fpsText.color = Color.red;
    }
}
