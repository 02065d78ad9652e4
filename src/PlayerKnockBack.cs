using UnityEngine;

/// <summary>
/// Pushes the player away from objects carrying KnockBackData, then stops the push after
/// impactTime; only one knockback runs at a time.
/// </summary>
public class PlayerKnockback : MonoBehaviour
{
    #region varibles
    [Header("Knockback options")]
    public float impactTime;
    public float minImpactVelocity;
    public float maxKnockbackStrength;
    float impactStrength;
    Rigidbody playerRb;
    float collisionSpeed;
    float speedValue;

    public ParticleSystem impactParticle;
    //player kickback reference
    bool inKnockback = false;

    //sfx
    [SerializeField] private AudioSource playerImpactSFX;
    private AudioManager audioManager;
    #endregion

    #region setup
    private void Start()
    {
        playerRb = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>();
        eyes = GameObject.Find("eyes.001");
        audioManager = FindObjectOfType<AudioManager>().GetComponent<AudioManager>();

        eyesDefaultSize = eyes.transform.localScale;
    }
    #endregion

    #region other
    float Remap(float value, float MinOld, float MaxOld, float MinNew, float MaxNew)
    {
        // Linear remap with no clamping, so values outside MinOld..MaxOld land outside
        // MinNew..MaxNew. Example: 15 in 10..20 to 0..1 gives 0.5. Equal MinOld and MaxOld divides
        // by zero.
        return (value - MinOld) / (MaxOld - MinOld) * (MaxNew - MinNew) + MinNew;
    }
    #endregion

    #region Knockback stuff
    private void OnCollisionEnter(Collision collision)
    {
        //if still in knockback, ignore
        if (inKnockback)
            return;

        //if the object we hit has a knockback component
        if (collision.gameObject.GetComponent<KnockBackData>() != null)
        {
            audioManager.playAudio.Invoke(playerImpactSFX, AudioManager.SFX.Player_Impact, 0);
            //get the knockback data
            KnockBackData knockbackData = collision.gameObject.GetComponent<KnockBackData>();

            //if we want to use velocity but it doesent reach the min velocity, or has none
            bool velocityCheck = collision.gameObject.GetComponent<Rigidbody>() != null && collision.gameObject.GetComponent<Rigidbody>().velocity.magnitude >= minImpactVelocity;
            if (knockbackData.useVelocity == true && velocityCheck == false)
            {
                return;
            }

            //eyes scale
            eyes.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            // Clears existing motion so the impulse alone sets the knockback speed.
            playerRb.velocity = Vector3.zero;
            //set the impact strength
            SetImpactStrength(collision, knockbackData);
        }
    }

    void SetImpactStrength(Collision collision, KnockBackData knockbackData)
    {
        //calc the direction that hit the player
        Vector3 playerToKnockbackObject = (collision.contacts[0].point - this.transform.position).normalized;
        // Flattened so knockback stays horizontal; a contact straight above or below leaves a zero
        // vector and no push.
        playerToKnockbackObject.y = 0;

        //if we do the impact by velocity
        if (knockbackData.useVelocity == true)
        {
            // Fills collisionSpeed and speedValue, which the next line reads.
            CalcImpactVelocity(collision, knockbackData);
            //calc the force on the player
            impactStrength = collisionSpeed * (knockbackData.addedForce * speedValue);
        }
        else
        {
            //if we dont use velocity only take the added force as our strenght
            impactStrength = knockbackData.addedForce;
        }

        //limit our force
        impactStrength = Mathf.Clamp(impactStrength, 0, maxKnockbackStrength);
        //apply knockback
        ExecuteKnockback(-playerToKnockbackObject, impactStrength);
    }

    void CalcImpactVelocity(Collision collision, KnockBackData knockbackData)
    {
        //get the velocity of what is causing the impact
        collisionSpeed = knockbackData.velocity;
        //remap the speed according to the needed speed data
        speedValue = Remap(collisionSpeed, knockbackData.velocityMin, knockbackData.velocityMax, 0, 1);
    }

    /// <summary>
    /// Direction is away from the contact point; strength has already been clamped to
    /// 0..maxKnockbackStrength.
    /// </summary>
    void ExecuteKnockback(Vector3 direction, float impactStrength)
    {
        PlayImpactParticle(impactStrength);
        //add the force 
        playerRb.AddForce(direction * impactStrength, ForceMode.Impulse);

        //make sure we dont spam it
        inKnockback = true;
        //stop the knockback once the delay is reached
        StartCoroutine("stopKnockback");
    }

    System.Collections.IEnumerator stopKnockback()
    {
        //wait the delay
        yield return new WaitForSeconds(impactTime);
        // Ends the knockback sharply instead of letting it decay.
        playerRb.velocity = Vector3.zero;
        eyes.transform.localScale = eyesDefaultSize;

        impactParticle.Stop();
        //is not in knockback any more
        inKnockback = false;
    }

    void PlayImpactParticle(float strength)
    {
        var velocity = impactParticle.main;
        var emission = impactParticle.emission;

        // Negative start speed pulls particles inward. Example: strength 300 gives -10, and
        // anything past 750 clamps to -25.
        float speedValue = -Mathf.Abs(strength / 30);
        speedValue = Mathf.Clamp(speedValue, -25, 0);
        velocity.startSpeed = speedValue;

        // Burst count is strength / 10 capped at 40, so strength 400 or more gives the full burst.
        float emissionValue = Mathf.Abs(strength / 10);
        emissionValue = Mathf.Clamp(emissionValue, 0, 40);
        emission.SetBurst(0, new ParticleSystem.Burst(0, emissionValue));

        impactParticle.Play();
    }
    #endregion

    #region eyes stuff
    // this is all for the eye knockback
    GameObject eyes;
    Vector3 eyesDefaultSize;

    private void Update()
    {
        // Re-finds the eyes each frame while they are missing, since the model under the player
        // can be destroyed and re-created.
        if (eyes == null)
        {
            eyes = GameObject.Find("eyes.001");
        }
    }
    #endregion

    /// <summary>
    /// Clears leftover particles once the system stops so none hang around until the next hit.
    /// </summary>
    private void OnParticleSystemStopped()
    {
        impactParticle.Clear();
    }
}
