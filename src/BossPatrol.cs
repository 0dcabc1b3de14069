/*
 * Moves an object through its waypoints in order, turning it toward each one on the horizontal
 * plane and waiting waitTime at each before moving on. Disabling the component stops Update, and
 * PausePatrol, ResumePatrol and the end of a non-looping route all rely on that.
 */
using UnityEngine;

public class BossPatrol : MonoBehaviour
{
    [Header("Movimento")]
    public float speed = 3f;
    public float rotationSpeed = 5f;
    public float stoppingDistance = 0.2f;
    public bool loop = true;

    [Header("Espera")]
    public float waitTime = 1f;

    [Header("Rota")]
    public Transform[] waypoints;

    private int currentWaypoint = 0;
    private float waitTimer = 0f;

    void Update()
    {
        if (waypoints.Length == 0) return;

        Transform target = waypoints[currentWaypoint];

        // Rotacionar
        Vector3 direction = target.position - transform.position;
        // Flattening y limits the turn to yaw, even when waypoints sit at different heights.
        direction.y = 0f;

        if (direction != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(direction);

            // Using rotationSpeed * deltaTime as the factor gives an eased turn that slows as it
            // nears the target direction.
            transform.rotation = Quaternion.Slerp(
                transform.rotation,
                targetRotation,
                rotationSpeed * Time.deltaTime
            );
        }

        // Movimento
        transform.position = Vector3.MoveTowards(
            transform.position,
            target.position,
            speed * Time.deltaTime
        );

        // Chegou no waypoint?
        if (Vector3.Distance(transform.position, target.position) <= stoppingDistance)
        {
            // The wait accumulates only while within stoppingDistance of the waypoint.
            waitTimer += Time.deltaTime;

            if (waitTimer >= waitTime)
            {
                waitTimer = 0f;

                currentWaypoint++;

                if (currentWaypoint >= waypoints.Length)
                {
                    if (loop)
                        currentWaypoint = 0;
                    else
                        enabled = false;
                }
            }
        }
    }

    public void PausePatrol()
    {
        // The waypoint index and waitTimer are kept, so ResumePatrol continues toward the same
        // point.
        enabled = false;
    }

    public void ResumePatrol()
    {
        enabled = true;
    }
}
