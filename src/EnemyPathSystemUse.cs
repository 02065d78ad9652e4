/*
 * Removes its own GameObject on the first physical collision with an object tagged Boid or Player;
 * collisions with any other tag leave it in place.
 */
using UnityEngine;

public class EnemyPathSystemUse : MonoBehaviour
{
    [SerializeField]
    private Rigidbody2D enemieRigidBody;

    // Start is called before the first frame update
    void Start()
    {
        enemieRigidBody = GetComponent<Rigidbody2D>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        switch (collision.gameObject.tag)
        {
            case "Boid":
                Destroy(gameObject);
                break;
            case "Player":
                Destroy(gameObject);
                break;
        }

    }
}
