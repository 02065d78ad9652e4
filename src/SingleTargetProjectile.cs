/*
 * A projectile that flies at Speed along its shot direction and is destroyed once it leaves the
 * camera's view. Hitting a boid kills it, while hitting the player deals Damage in solid form but
 * one point in swarm form. Any collision destroys the projectile.
 */
using UnityEngine;

public class SingleTargetProjectile : AbstractProjectile
{
    public int Damage;
    public float Speed;
    public bool SeenByCamera;

    // Update is called once per frame
    void Update()
    {
        Vector2 playerDistance = WorldBorderManager.ShortestPath(transform.position, Camera.main.transform.position);

        // The view is half the orthographic size tall and size times aspect wide around the
        // camera, compared along the wrapped shortest path.
        if(!(Mathf.Abs(playerDistance.y) <= Camera.main.orthographicSize && Mathf.Abs(playerDistance.x) <= Camera.main.orthographicSize * Camera.main.aspect)){
            Destroy(gameObject);
        }
    }

    public override void SetDirection(Vector2 newDirection){
        base.SetDirection(newDirection);

        newDirection *= Speed;
        ProjectileRigidbody.velocity = newDirection;

        transform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, Vector2.SignedAngle(Vector2.up, newDirection));
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        Boid collidedBoid = collision.gameObject.GetComponent<Boid>();
        if(collidedBoid != null){
            collidedBoid.Kill();
            Destroy(gameObject);
        } else {
            Player player = collision.gameObject.GetComponent<Player>();
            if(player != null){
                if(player.Form.Equals(PlayerForm.SOLID)){
                    player.DealDamage(Damage);
                }else{
                    player.DealDamage(1);

                }
            }
        }


        Destroy(gameObject);
    }
}
