/*
 * An enemy that chases its target until within AttackRange, measured across the wrapped world
 * border. It then channels for ChannelTime while turning toward the target and fires one
 * projectile. The shoot clip plays once when ShootSoundTime or less remains, and after firing the
 * enemy returns to chasing.
 */
using UnityEngine;

public class RangedEnemyController : AbstractEnemyController
{
    public GameObject Projectile;
    public AudioClip ShootClip;
    public float ShootSoundTime;
    private bool ShootSoundPlayed = false;

    public Animator Animator;

    protected override void Update()
    {
        base.Update();
        switch (State){
            case EnemyState.CHASING:
                Chase();
                if(WorldBorderManager.ShortestPath(transform.position, Target.position).magnitude <= AttackRange){
                    StartChanneling();
                }
                break;
            case EnemyState.CHANNELING:
                RotateToTarget();
                ChannelTimer += Time.deltaTime;
                // With ChannelTime 2 and ShootSoundTime 0.5, the clip starts once ChannelTimer
                // reaches 1.5.
                if(!ShootSoundPlayed && ChannelTime-ChannelTimer <= ShootSoundTime){
                    EnemyAudio.PlayOneShot(ShootClip);
                    ShootSoundPlayed = true;
                }
                if(ChannelTimer >= ChannelTime){
                    ShootProjectile(WorldBorderManager.ShortestPath(transform.position, Target.position));
                    State = EnemyState.CHASING;
                    Animator.SetBool("Channeling", false);
                    ShootSoundPlayed = false;
                }
                break;
        }
    }

    protected override void StartChanneling(){
        base.StartChanneling();
        Animator.SetBool("Channeling", true);
    }

    private void ShootProjectile(Vector2 direction){
        AbstractProjectile newProjectile = Instantiate(Projectile, transform.position, Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.up, direction))).GetComponent<AbstractProjectile>();
        // Start is called directly so the projectile's Rigidbody2D is cached before SetDirection
        // uses it.
        newProjectile.Start();
        newProjectile.SetDirection(direction);
    }
}
