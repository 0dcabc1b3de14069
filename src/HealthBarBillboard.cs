/*
 * Each frame, after other updates, turns this object to face the same way as the main camera.
 */
using UnityEngine;

public class HealthBarBillboard : MonoBehaviour
{
    Camera cam;

    void Start()
    {
        cam = Camera.main;
    }

    void LateUpdate()
    {
        if (cam == null)
            return;

        transform.forward = cam.transform.forward;
    }
}
