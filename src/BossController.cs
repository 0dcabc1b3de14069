/*
 * Drives a boss that patrols waypoints at a fixed flight height and periodically stops its patrol
 * to lay an egg or shoot at the player. Patrol and the two coroutines move a logical position,
 * basePosition. Every frame, ApplyFloatAndBreath writes that position plus a sine bobbing offset
 * to the transform, so nothing else should set the transform directly. While LayEggRoutine or
 * ShootRoutine runs, the isBusy flag they set halts both the patrol and the cooldown countdowns.
 * Damage comes from trigger hits or TakeDamage, and at zero health the boss freezes: coroutines
 * stop and Update returns early.
 */
using UnityEngine;
using System.Collections;

public class BossController : MonoBehaviour
{
    [Header("Movimento - Waypoints")]
    [Tooltip("Pontos que o boss vai percorrer, em ordem.")]
    public Transform[] waypoints;
    public float moveSpeed = 2f;
    public float waypointReachDistance = 0.2f;
    public bool loopWaypoints = true;

    [Header("Flutuação")]
    [Tooltip("Altura máxima de oscilação (para cima/baixo) enquanto flutua.")]
    public float floatAmplitude = 0.3f;
    [Tooltip("Velocidade da oscilação de flutuação.")]
    public float floatSpeed = 1.5f;

    [Header("Respiração (escala)")]
    [Tooltip("Quanto a escala aumenta/diminui durante a respiração.")]
    public float breathAmount = 0.05f;
    public float breathSpeed = 2f;

    [Header("Vida")]
    public int maxHealth = 10;
    /// <summary>
    /// Public, but Start overwrites it with maxHealth, so any Inspector value is replaced when play
    /// begins.
    /// </summary>
    public int currentHealth;
    [Tooltip("Tag que o objeto do chestbeam precisa ter para causar dano.")]
    public string chestBeamTag = "ChestBeam";
    public int damagePerHit = 1;

    [Header("Habilidade: Por Ovos")]
    public GameObject eggPrefab;
    [Tooltip("Tempo entre um uso da habilidade e o próximo.")]
    public float eggCooldown = 8f;
    [Tooltip("Quanto tempo o boss fica parado antes de começar a descer.")]
    public float pauseBeforeDescend = 1f;
    public float descendSpeed = 3f;
    public float riseSpeedAfterLay = 3f;
    [Tooltip("Camada considerada 'chão' para o raycast que encontra a altura de pouso.")]
    public LayerMask groundLayer;
    public float groundCheckDistance = 20f;

    [Header("Habilidade: Atirar Projétil")]
    [Tooltip("Referência ao jogador. Se deixar vazio, o script tenta achar automaticamente pela tag configurada abaixo.")]
    public Transform player;
    public string playerTag = "Player";
    public GameObject projectilePrefab;
    [Tooltip("Ponto de onde o projétil sai. Se vazio, usa a posição do boss.")]
    public Transform projectileSpawnPoint;
    public float shootCooldown = 4f;
    [Tooltip("Quanto tempo o boss fica parado 'mirando' antes de atirar.")]
    public float pauseBeforeShoot = 0.5f;
    public float projectileSpeed = 10f;
    [Tooltip("Distância máxima do jogador para que o boss decida atirar.")]
    public float shootRange = 15f;

    private int currentWaypointIndex;
    private Vector3 basePosition; // Posição base em movimento (a ser movimentada pelos waypoints).
    private Vector3 baseScale;

    private float eggTimer;
    private float shootTimer;

    private bool isBusy; // Enquanto a coroutine de habilidade estiver rodando, o boss não patrulha.
    private bool isDead;

    /// <summary>
    /// Taken from the starting y; Patrol holds the boss at this height and LayEggRoutine climbs
    /// back to it after landing.
    /// </summary>
    private float flightHeight;

    void Start()
    {
        currentHealth = maxHealth;
        baseScale = transform.localScale;
        basePosition = transform.position;
        flightHeight = basePosition.y;

        // Both timers start full, so the first egg and the first shot come no earlier than one
        // cooldown after Start.
        eggTimer = eggCooldown;
        shootTimer = shootCooldown;

        if (player == null)
        {
            GameObject playerObj = GameObject.FindGameObjectWithTag(playerTag);
            if (playerObj != null)
            {
                player = playerObj.transform;
            }
        }
    }

    void Update()
    {
        if (isDead) return;

        if (!isBusy)
        {
            Patrol();

            eggTimer -= Time.deltaTime;
            // StartCoroutine runs the routine up to its first yield immediately, which sets
            // isBusy, so the second !isBusy check below keeps a shot from starting in the same
            // frame as an egg.
            if (!isBusy && eggTimer <= 0f && eggPrefab != null)
            {
                StartCoroutine(LayEggRoutine());
            }

            shootTimer -= Time.deltaTime;
            if (!isBusy && shootTimer <= 0f && projectilePrefab != null && PlayerInRange())
            {
                StartCoroutine(ShootRoutine());
            }
        }

        // Runs even while busy, so the boss keeps bobbing and breathing while it descends, lays or
        // aims.
        ApplyFloatAndBreath();
    }

    void Patrol()
    {
        if (waypoints == null || waypoints.Length == 0)
            return;

        Transform target = waypoints[currentWaypointIndex];
        if (target == null) return;

        // Only the waypoint's x and z are used; y is fixed at flightHeight whatever height the
        // waypoint sits at.
        Vector3 targetPosition = new Vector3(target.position.x, flightHeight, target.position.z);
        basePosition = Vector3.MoveTowards(basePosition, targetPosition, moveSpeed * Time.deltaTime);

        if (Vector3.Distance(basePosition, targetPosition) <= waypointReachDistance)
        {
            currentWaypointIndex++;

            // Past the end, the index wraps to 0 when looping, otherwise it stays on the last one;
            // with 3 waypoints, index 3 becomes 0 or 2, so a non-looping boss parks on the final
            // point.
            if (currentWaypointIndex >= waypoints.Length)
            {
                currentWaypointIndex = loopWaypoints ? 0 : waypoints.Length - 1;
            }
        }
    }

    void ApplyFloatAndBreath()
    {
        // The offset is applied only when writing the transform and never stored back into
        // basePosition, so it doesn't accumulate.
        float floatOffset = Mathf.Sin(Time.time * floatSpeed) * floatAmplitude;
        Vector3 pos = basePosition;
        pos.y += floatOffset;
        transform.position = pos;

        float breath = Mathf.Sin(Time.time * breathSpeed) * breathAmount;
        // Breath is added to every axis rather than multiplied: with baseScale (2,2,2) and
        // breathAmount 0.05 the scale swings between 1.95 and 2.05 on each axis.
        transform.localScale = baseScale + Vector3.one * breath;
    }

    IEnumerator LayEggRoutine()
    {
        isBusy = true;

        yield return new WaitForSeconds(pauseBeforeDescend);

        // Ground height is measured once, before the descent, and is not updated while moving
        // down.
        float groundY = FindGroundY();

        // The 0.05 tolerance and the snap after the loop end the descent; when the raycast hits
        // nothing, groundY equals the current height and the loop is skipped entirely.
        while (Mathf.Abs(basePosition.y - groundY) > 0.05f)
        {
            basePosition.y = Mathf.MoveTowards(basePosition.y, groundY, descendSpeed * Time.deltaTime);
            yield return null;
        }
        basePosition.y = groundY;

        if (eggPrefab != null)
        {
            // Uses the drawn transform position, which includes the float offset, and places the
            // egg half a unit above it.
            Vector3 eggPos = transform.position + new Vector3(0f, 0.5f, 0f);
            Instantiate(eggPrefab, eggPos, Quaternion.identity);
        }

        yield return new WaitForSeconds(0.3f);

        while (Mathf.Abs(basePosition.y - flightHeight) > 0.05f)
        {
            basePosition.y = Mathf.MoveTowards(basePosition.y, flightHeight, riseSpeedAfterLay * Time.deltaTime);
            yield return null;
        }
        basePosition.y = flightHeight;

        // The cooldown restarts only once the boss is back at flight height, so the full routine
        // time is added between eggs.
        eggTimer = eggCooldown;
        isBusy = false;
    }

    IEnumerator ShootRoutine()
    {
        isBusy = true;

        yield return new WaitForSeconds(pauseBeforeShoot);

        // Range is not checked again after the aiming pause, so the shot fires even if the player
        // has moved out of shootRange.
        if (player != null && projectilePrefab != null)
        {
            Vector3 spawnPos = projectileSpawnPoint != null
                ? projectileSpawnPoint.position
                : transform.position;

            Vector3 dir = (player.position - spawnPos).normalized;

            GameObject projectile = Instantiate(projectilePrefab, spawnPos, Quaternion.LookRotation(dir));

            // A Rigidbody on the projectile takes priority; the Projectile component is used only
            // when there is no Rigidbody.
            if (projectile.TryGetComponent<Rigidbody>(out Rigidbody rb))
            {
                rb.linearVelocity = dir * projectileSpeed;
            }
            else if (projectile.TryGetComponent<Projectile>(out Projectile proj))
            {
                proj.SetDirection(dir, projectileSpeed);
            }
        }

        shootTimer = shootCooldown;
        isBusy = false;
    }

    bool PlayerInRange()
    {
        if (player == null) return false;
        // Measured from the boss transform, not from projectileSpawnPoint.
        return Vector3.Distance(transform.position, player.position) <= shootRange;
    }

    float FindGroundY()
    {
        // Casts from the drawn position, so the float offset shifts the ray's start by up to
        // floatAmplitude.
        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, groundCheckDistance, groundLayer))
        {
            return hit.point.y;
        }
        // Falling back to the current height makes LayEggRoutine lay in place without descending.
        return basePosition.y;
    }

    void OnTriggerEnter(Collider other)
    {
        if (isDead) return;

        if (other.CompareTag(chestBeamTag))
        {
            TakeDamage(damagePerHit);
        }
    }

    public void TakeDamage(int amount)
    {
        if (isDead) return;

        currentHealth -= amount;
        // Clamped so damage larger than the remaining health leaves 0 rather than a negative
        // value.
        currentHealth = Mathf.Max(currentHealth, 0);

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        isDead = true;
        // Stopping mid-ability leaves isBusy set, but Update returns on isDead first, so the
        // transform stays where it was last written.
        StopAllCoroutines();
    }

    void OnDrawGizmosSelected()
    {
        if (waypoints == null) return;

        Gizmos.color = Color.red;
        for (int i = 0; i < waypoints.Length; i++)
        {
            if (waypoints[i] == null) continue;
            Gizmos.DrawSphere(waypoints[i].position, 0.2f);

            // Consecutive non-null waypoints are joined; the closing line back to the first is
            // drawn only when looping with more than one point.
            if (i < waypoints.Length - 1 && waypoints[i + 1] != null)
            {
                Gizmos.DrawLine(waypoints[i].position, waypoints[i + 1].position);
            }
        }

        if (loopWaypoints && waypoints.Length > 1 && waypoints[0] != null && waypoints[waypoints.Length - 1] != null)
        {
            Gizmos.DrawLine(waypoints[waypoints.Length - 1].position, waypoints[0].position);
        }
    }
}
