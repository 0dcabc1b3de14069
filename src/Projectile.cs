using UnityEngine;

/// <summary>
/// A shot without a Rigidbody: from SetDirection on it moves along the direction every frame.
/// </summary>
public class Projectile : MonoBehaviour
{
    private Vector3 direction;
    private float speed;

    public void SetDirection(Vector3 direction, float speed)
    {
        this.direction = direction;
        this.speed = speed;
    }

    void Update()
    {
        transform.position += direction * speed * Time.deltaTime;
    }
}
