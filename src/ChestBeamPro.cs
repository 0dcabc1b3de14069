/*
 * Pressing R, or calling FireButtonPressed from elsewhere, fires one beam at a time. FireBeam
 * plays a sound, spawns a beam along the object's forward axis, and raycasts once from the chest
 * point. If the ray hits a DamageableMaterial, it calls TakeHit on it. After duration seconds the
 * beam is destroyed and isFiring is cleared so another shot can start.
 */
using System.Collections;
using UnityEngine;

public class ChestBeamPro : MonoBehaviour
{
    public Transform chestPoint;

    public GameObject beamPrefab;
    public float beamLength = 30f;
    public float beamWidth = 0.9f;
    public float duration = 0.35f;

    [Header("Áudio")]
    public AudioSource audioSource;
    public AudioClip beamSound;

    private bool isFiring = false;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            FireButtonPressed();
        }
    }

    public void FireButtonPressed()
    {
        if (!isFiring)
            StartCoroutine(FireBeam());
    }

    IEnumerator FireBeam()
    {
        isFiring = true;

        // Som ao disparar
        if (audioSource != null && beamSound != null)
        {
            audioSource.PlayOneShot(beamSound);
        }

        Vector3 dir = transform.forward;

        GameObject beam = Instantiate(beamPrefab);

        beam.transform.rotation = Quaternion.LookRotation(dir);
        // The extra 90-degree pitch turns the prefab's local Y axis onto the firing direction, so
        // its Y scale controls the length.
        beam.transform.Rotate(90, 0, 0);

        // Centred half the length ahead: with beamLength 30 the centre sits 15 units out, so the
        // beam spans from the chest point to the tip.
        beam.transform.position =
            chestPoint.position + dir * (beamLength / 2f);

        // Half the length on Y gives a full beamLength only for a mesh two units tall along Y.
        beam.transform.localScale =
            new Vector3(beamWidth, beamLength / 2f, beamWidth);

        // 🔥 RAYCAST — detecta o que foi atingido
        RaycastHit hit;
        // Damage comes only from this single ray at fire time. Only the first collider within
        // beamLength counts, and only if DamageableMaterial is on that collider's own object.
        if (Physics.Raycast(chestPoint.position, dir,
            out hit, beamLength))
        {
            var dmg =
                hit.collider.GetComponent<DamageableMaterial>();

            if (dmg != null)
            {
                dmg.TakeHit();
            }
        }

        yield return new WaitForSeconds(duration);

        Destroy(beam);
        isFiring = false;
    }
}
