/*
 * Holds the player's boids and switches between a solid body and a swarm. Boids holds those that
 * count toward the player. Boids gained in solid form wait in BoidsToCollect until Collect finds
 * them close enough each frame. Switching back to solid passes through SOLIDIFYING until
 * TrySolidState sees nearly all boids gathered. Damage kills random boids, CheckAlive ends the
 * game once none remain, and sprite opacity follows the boid count.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public int StartBoids = 20;
    public int MaxBoids;
    public float CollectDistance = 10;
    public float MinOpacity = 0.5f;
    public PlayerForm Form;
    private List<Boid> Boids = new List<Boid>();
    private List<Boid> BoidsToCollect = new List<Boid>();
    public GameObject PlayerSpriteObject;
    private List<SpriteRenderer> PlayerRenderers = new List<SpriteRenderer>();
    private BoxCollider2D SolidCollider;
    private CircleCollider2D SwarmCollider;
    private GameObject CarriedCrystal;

    private AudioSource PlayerAudioSource;
    public AudioClip DeathSound;
    private bool playerDied;

    // Start is called before the first frame update
    void Start()
    {
        PlayerAudioSource = GetComponent<AudioSource>();

        foreach(Transform child in PlayerSpriteObject.transform){
            SpriteRenderer sprRenderer = child.gameObject.GetComponent<SpriteRenderer>();
            if(sprRenderer != null){
                PlayerRenderers.Add(sprRenderer);
            }
        }
        SolidCollider = GetComponent<BoxCollider2D>();
        SwarmCollider = GetComponent<CircleCollider2D>();

        // Start is called directly on each new boid before Deactivate, rather than waiting for
        // Unity's own Start call.
        for (int i = 0; i < StartBoids; i++)
        {
            Boid newBoid = Instantiate(GameManager.Instance.BoidPrefab, transform.position, Quaternion.identity).GetComponent<Boid>();
            Boids.Add(newBoid);
            newBoid.Start();
            newBoid.Deactivate();
        }



        AdjustOpacityToBoidNum();
    }

    public void AddBoid(Boid boidToAdd){
        // Boids beyond MaxBoids are ignored and keep whatever state they had.
        if(Boids.Count >= MaxBoids){
            return;
        }

        if(Form.Equals(PlayerForm.SWARM)){
            boidToAdd.SetCloudState();
        } else {
            boidToAdd.SetRecallingState();
        }

        // In solid form a new boid is not counted yet: it flies toward the player in recalling
        // state and joins Boids only when Collect finds it close enough.
        if(Form.Equals(PlayerForm.SOLID)){
            BoidsToCollect.Add(boidToAdd);
        } else {
            Boids.Add(boidToAdd);
        }
        AdjustOpacityToBoidNum();
    }

    public void RemoveBoid(Boid boidToRemove){
        Boids.Remove(boidToRemove);
        BoidsToCollect.Remove(boidToRemove);
        if(Form.Equals(PlayerForm.SOLID)){
            boidToRemove.Activate();
        }

        AdjustOpacityToBoidNum();
    }

    /// <summary>
    /// Calling this during SOLIDIFYING does nothing; the form only changes from SOLID or SWARM.
    /// </summary>
    public void SwitchForm()
    {
        if(Form.Equals(PlayerForm.SOLID)){
            // A carried crystal is placed at the player's position and made visible again before
            // splitting.
            if(CarriesCrystal()){
                GameObject crystal = DropCrystal();
                crystal.transform.position = transform.position;
                crystal.SetActive(true);
                Debug.Log("dropped crystal");
            }
            SetSwarmForm();
            PlayerSounds.Instance.PlaySplitSound();

        } else if(Form.Equals(PlayerForm.SWARM)){
            Solidify();
            PlayerSounds.Instance.PlaySolidifySound();
        }
        
    }

    private void Solidify(){
        foreach(Boid boid in Boids){
            boid.SetRecallingState();
        }
        // SetSolidForm is not called here; Update polls TrySolidState until enough boids have
        // arrived.
        Form = PlayerForm.SOLIDIFYING;
    }

    private void SetSolidForm()
    {
        foreach(Boid boid in Boids){
            boid.Deactivate();
        }
        PlayerSpriteObject.SetActive(true);
        gameObject.layer = 3;
        SolidCollider.enabled = true;
        SwarmCollider.enabled = false;

        Form = PlayerForm.SOLID;
    }

    public void ShootBoid(Vector2 shootDirection)
    {
        // Nothing is shot unless at least two boids remain; in solid form the chosen boid is first
        // shown at the player's position.
        if(Boids.Count > 1){
            Boid boidToShoot = Boids[Random.Range(0, Boids.Count)];
            if(Form.Equals(PlayerForm.SOLID)){
                boidToShoot.transform.position = transform.position;
                boidToShoot.Activate();
                AdjustOpacityToBoidNum();
            }
            boidToShoot.Shoot(shootDirection);
        }
    }

    private void SetSwarmForm()
    {
        Form = PlayerForm.SWARM;
        PlayerSpriteObject.SetActive(false);
        gameObject.layer = 6;
        SolidCollider.enabled = false;
        SwarmCollider.enabled = true;
        foreach(Boid boid in Boids){
            boid.Activate();
            boid.SetCloudState();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(Form == PlayerForm.SOLIDIFYING){
            TrySolidState();
        }
        Collect();
    }

    private void TrySolidState(){
        int nrOfBoidsOnTarget = 0;
        foreach(Boid boid in Boids){
            Vector2 boidDistance = WorldBorderManager.ShortestPath(boid.transform.position, transform.position);
            if(boidDistance.magnitude < 0.5){
                nrOfBoidsOnTarget++;
            }
        }
        // All but five boids must be within 0.5 units, measured across the wrapped world border.
        // With 12 boids, 7 on target is enough; with 5 or fewer, the form turns solid at once.
        if(nrOfBoidsOnTarget >= (Boids.Count-5)){
            SetSolidForm();
        }
    }

    private void Collect(){
        if (Form.Equals(PlayerForm.SOLID) || Form.Equals(PlayerForm.SOLIDIFYING))
        {
            for (int i = 0; i < BoidsToCollect.Count; i++)
            {
                // The collection radius is 1.3 times the x scale, using plain distance rather than
                // the wrapped ShortestPath.
                if ((BoidsToCollect[i].transform.position - transform.position).magnitude < transform.localScale.x * 1.3)
                {
                    Boids.Add(BoidsToCollect[i]);
                    BoidsToCollect[i].Deactivate();
                    BoidsToCollect.RemoveAt(i);
                    // Stepping i back after RemoveAt keeps the next entry, which has shifted into
                    // slot i, from being skipped.
                    i--;
                    AdjustOpacityToBoidNum();
                }
            }
        }
        else
        {
            // In swarm form, waiting boids move straight into Boids in cloud state, with no
            // distance check.
            foreach (Boid boid in BoidsToCollect)
            {
                boid.SetCloudState();
            }
            Boids.AddRange(BoidsToCollect);
            BoidsToCollect.Clear();
        }
    }

    public void DealDamage(int damage)
    {
        // Each point of damage kills one random boid. The loop stops once CheckAlive reports none
        // left, so Boids is never indexed while empty.
        for(int i = 0; i < damage; i++){
            if(!CheckAlive()){
                break;
            }
            int index = Random.Range(0, Boids.Count);
            Boid damaged = Boids[index];
            // A boid deactivated in solid form is activated and placed at the player's position
            // before Kill.
            if(Form == PlayerForm.SOLID){
                damaged.Activate();
                damaged.transform.position = transform.position;
                damaged.Randomize(0f, damaged.transform.position);
            }
            damaged.Kill();
        }
    }

    public void TeleportBoids(Vector2 TeleportVector){
        if(Form == PlayerForm.SOLID){
            return;
        }
        foreach(Boid boid in Boids){
            boid.transform.position += (Vector3)TeleportVector;
        }
        foreach(Boid boid in BoidsToCollect){
            boid.transform.position += (Vector3)TeleportVector;
        }
    }

    public bool CheckAlive(){
        // playerDied makes the death sound and FinishGame(false) happen once; later calls just
        // return false.
        if (Boids.Count == 0 && !playerDied)
        {
            playerDied = true;
            PlayerAudioSource.PlayOneShot(DeathSound);
            UIManager.Instance.FinishGame(false);
            return false;
        }

        return Boids.Count > 0;
    }

    public void PickupCrystal(GameObject crystalToPickup){
        if(CarriedCrystal != null){
            Debug.Log("already carrying a crystal");
            return;
        }
        crystalToPickup.SetActive(false);
        CarriedCrystal = crystalToPickup;
    }

    public GameObject DropCrystal(){
        GameObject crystal = CarriedCrystal;
        CarriedCrystal = null;
        return crystal;
    }

    public bool CarriesCrystal(){
        return CarriedCrystal != null;
    }

    private void AdjustOpacityToBoidNum(){
        // Opacity rises linearly from MinOpacity at zero boids to 1 at StartBoids and is capped
        // there. With MinOpacity 0.5 and 10 of 20 boids, it is 0.75.
        float opacity = MinOpacity + ((float)Boids.Count/(float)StartBoids) * (1 - MinOpacity);
        opacity = Mathf.Min(opacity, 1);

        // The first renderer's color is reused, so PlayerSpriteObject needs at least one child
        // with a SpriteRenderer.
        Color newColor = PlayerRenderers[0].color;
        newColor.a = opacity;

        foreach(SpriteRenderer sprRenderer in PlayerRenderers){
            sprRenderer.color = newColor;
        }
    }
}
