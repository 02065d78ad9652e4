/*
 * A timed area attack that lasts LaserTime seconds and turns so its local up axis points along the
 * shot. On each trigger contact it kills a boid that is not attacking or takes one boid from the
 * player. After MaxDamage hits, further contacts are ignored until the timer removes it.
 */
using UnityEngine;

public class AOEProjectile : AbstractProjectile
{
    private Collider2D LaserCollider;
    public float LaserTime;
    public int MaxDamage;
    private int DamageDealt = 0;

    private float LaserTimer;

    public override void Start(){
        base.Start();
        LaserCollider = GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        LaserTimer += Time.deltaTime;
        if(LaserTimer >= LaserTime){
            Destroy(gameObject);
        }
    }

    public override void SetDirection(Vector2 newDirection){
        base.SetDirection(newDirection);
        // SignedAngle from up gives the z rotation, so a direction of (1,0) gives -90 degrees.
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, Vector2.SignedAngle(Vector2.up, newDirection));

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(DamageDealt >= MaxDamage){
            return;
        }

        Boid collidedBoid = collision.gameObject.GetComponent<Boid>();
        if(collidedBoid != null && collidedBoid.GetState() != BoidState.ATTACKING){
            DamageDealt++;
            collidedBoid.Kill();
            return;
        }

        Player player = collision.gameObject.GetComponent<Player>();
        if(player != null){
            DamageDealt++;
            player.DealDamage(1);
        }
    }
}
