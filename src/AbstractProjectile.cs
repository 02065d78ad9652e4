/*
 * Base projectile that caches its Rigidbody2D in Start. SetDirection shifts the projectile forward
 * by half its scaled sprite height along the given direction.
 */
using UnityEngine;

public class AbstractProjectile : MonoBehaviour
{
    protected Rigidbody2D ProjectileRigidbody;

    public virtual void Start(){
        ProjectileRigidbody = GetComponent<Rigidbody2D>();
    }

    public virtual void SetDirection(Vector2 newDirection){
        newDirection.Normalize();
        newDirection *= (GetComponent<SpriteRenderer>().size.y/2)*transform.localScale.y;

        transform.position += (Vector3)newDirection;
        newDirection.Normalize();

    }
}
