/*
 * Plays the player's burrow and unburrow animations when other code invokes the static playBurrow
 * and playUnBurrow actions. Both paths empty the "Player/Model" object and spawn the jointless
 * model under it. Burrowing spins and flattens that model, then invokes endBurrow. Unburrowing
 * waits a delay, wiggles the model back to full size, swaps in the jointed prefab tied to the
 * player's Rigidbody, and clears RespawnManager.Instance.respawning. Both use the flattened scale
 * (0.8, 0.05, 0.8), so an unburrow starts from the pose a finished burrow leaves.
 */
using UnityEngine;

public class BurrowEffect : MonoBehaviour
{
    public ParticleSystem dirtParticle;
    Vector3 particleDefaultScale;
    public Vector3 particleBurrowScale;
    public ParticleSystem burrowParticle;
    ParticleSystem particleInstance;

    Rigidbody playerRb;
    [SerializeField] private float burrowDuration;
    [SerializeField] private float burrowRotationSpeed;

    [SerializeField] private float unBurrowDuration;
    [SerializeField] private float unburrowRotationSpeed;
    /// <summary>
    /// Player rotation that the model is restored to when either animation ends; Start seeds it
    /// from the jointed prefab, and Burrow overwrites it.
    /// </summary>
    Quaternion defaultRotation;
    Vector3 defaultScale;
    GameObject parent;

    public GameObject playerJointPrefab;
    public GameObject PlayerJointlessPrefab;
    GameObject currentPrefab;


    /// <summary>
    /// Static, so callers can fire these without a reference to this component; playUnBurrow passes
    /// the seconds to wait before the model rises.
    /// </summary>
    public static System.Action playBurrow;

    public static System.Action<float> playUnBurrow;
    public static System.Action endBurrow;
    public static System.Action endUnBurrow;
    void Start()
    {
        particleDefaultScale = dirtParticle.transform.localScale;
        // Taken from the jointed prefab asset; this is the size the unburrow grows the model back
        // to.
        defaultScale = playerJointPrefab.transform.localScale;
        defaultRotation = playerJointPrefab.transform.rotation;

        playerRb = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>();
        parent = GameObject.Find("Player/Model");

        // Static actions outlive the scene, so OnDestroy unsubscribes again.
        playBurrow += Burrow;
        playUnBurrow += UnBurrow;

        currentPrefab = PlayerJointlessPrefab;
    }

    void OnDestroy()
    {
        playBurrow -= Burrow;
        playUnBurrow -= UnBurrow;
    }

    #region Burrow
    void Burrow()
    {
        // Captured before the spin so the model can snap back to the player's facing when
        // burrowing ends.
        defaultRotation = playerRb.gameObject.transform.rotation;
        // Started by name so the StopCoroutine call with the same string can match it.
        StartCoroutine("Burrowing");
    }

    void UnBurrow(float delay)
    {
        //destroy current player
        foreach (Transform item in parent.transform)
        {
            Destroy(item.gameObject);
        }

        //set current prefab
        currentPrefab = Instantiate(PlayerJointlessPrefab, parent.transform);
        // Starts already flattened to the scale a finished burrow leaves, so the rise grows from
        // ground level.
        currentPrefab.transform.localScale = new Vector3(0.8f, 0.05f, 0.8f);

        dirtParticle.gameObject.SetActive(true);

        dirtParticle.Play();
        StartCoroutine("unBurrowing", delay);
    }

    System.Collections.IEnumerator Burrowing()
    {
        //destroy current player
        foreach (Transform item in parent.transform)
        {
            Destroy(item.gameObject);
        }

        //set current prefab
        currentPrefab = Instantiate(PlayerJointlessPrefab, parent.transform);

        //instantiate particle
        particleInstance = Instantiate(burrowParticle, parent.transform);

        //animate the burrowing
        float t = 0;
        while (t < burrowDuration)
        {
            t += Time.deltaTime;
            if (t > burrowDuration)
            {
                t = burrowDuration;
            }

            // Lerping from the current value by 7 * deltaTime eases toward the target: at 60 fps
            // each frame closes about 12% of the remaining gap, so the target is approached rather
            // than reached within the duration.
            dirtParticle.transform.localScale = Vector3.Lerp(dirtParticle.transform.localScale, particleBurrowScale, 7 * Time.deltaTime);
            currentPrefab.transform.Rotate(currentPrefab.transform.up * burrowRotationSpeed * Time.deltaTime, Space.Self);
            currentPrefab.transform.localScale = Vector3.Lerp(currentPrefab.transform.localScale, new Vector3(0.8f, 0.05f, 0.8f), 2 * Time.deltaTime);
            yield return null;
        }

        // Snapping here removes whatever rotation and scale the eased loop left short of its
        // targets.
        currentPrefab.transform.rotation = defaultRotation;
        currentPrefab.transform.localScale = new Vector3(0.8f, 0.05f, 0.8f);
        Destroy(particleInstance);
        // Invoke is called directly, so endBurrow needs a subscriber by the time a burrow
        // finishes.
        endBurrow.Invoke();
        StopCoroutine("Burrowing");
    }

    System.Collections.IEnumerator unBurrowing(float delay)
    {
        //controlled delay 👍
        yield return new WaitForSeconds(delay);

        float t = 0;

        float rotSpeed = unburrowRotationSpeed;

        //start particle effet
        dirtParticle.Play();

        //instantiate particle
        particleInstance = Instantiate(burrowParticle, parent.transform);

        while (t < unBurrowDuration)
        {
            t += Time.deltaTime;
            if (t > unBurrowDuration)
            {
                t = unBurrowDuration;
            }

            dirtParticle.transform.localScale = Vector3.Lerp(dirtParticle.transform.localScale, particleDefaultScale, 2 * Time.deltaTime);
            currentPrefab.transform.localScale = Vector3.Lerp(currentPrefab.transform.localScale, defaultScale, 3 * Time.deltaTime);
            currentPrefab.transform.Rotate(currentPrefab.transform.up * rotSpeed * Time.deltaTime, Space.Self);
            // Flipping the sign each frame turns the spin into a back-and-forth wiggle instead of
            // a full rotation.
            rotSpeed *= -1;
            yield return null;
        }
        //destroy current player
        foreach (Transform item in parent.transform)
        {
            Destroy(item.gameObject);
        }

        //set full prefab
        currentPrefab = Instantiate(playerJointPrefab, parent.transform);
        //connect the joint to the player rigid body
        currentPrefab.transform.GetChild(2).GetComponent<FixedJoint>().connectedBody = playerRb;
        currentPrefab.transform.rotation = defaultRotation;
        dirtParticle.transform.localScale = particleDefaultScale;

        Destroy(particleInstance);


        // Clearing this lets PlayerMovement read input again, because its FixedUpdate is skipped
        // while respawning is set.
        RespawnManager.Instance.respawning = false;
        StopCoroutine("unBurrowing");
    }
    #endregion
}
