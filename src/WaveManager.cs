/*
 * Spawns enemy waves, each defined as per-type counts in Waves. InitSpawnNextWave plays the
 * first-wave clip or the bell and shows that wave's banner. It then starts a coroutine that quiets
 * the ambience, waits, and calls SpawnNextWave. SpawnNextWave creates the wave's enemies inactive
 * and restarts the altar countdown; Update then activates them one at a time at random off-screen
 * points over WaveDuration. From the second wave on, Update also spawns a clicker every
 * ContinuousSpawnInterval. Enemies report their removal through LastInWave, which declares victory
 * after the final wave is cleared.
 */
using Pathfinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveManager : MonoBehaviour
{
    public SerializableDictionary<EnemyType, GameObject> EnemyPrefabs;
    public float WaveDuration;
    public float ContinuousSpawnInterval;
    private float ContinuousSpawnTimer;
    private bool ContinuousSpawnActive;
    public Transform WorldArea;
    public AudioClip FirstWaveClip;
    public AudioClip Bell;
    private AudioSource WaveAudioSource;
    public Altar AltarRef;

    /// <summary>
    /// Each entry is one wave mapping enemy type to count; WaveCounter indexes the next wave to
    /// spawn.
    /// </summary>
    public List<SerializableDictionary<EnemyType, int>> Waves = new List<SerializableDictionary<EnemyType, int>>();
    private int WaveCounter;
    private bool SpawnInProgress;
    private float SpawnTime;
    private float SpawnTimer;
    private Coroutine SpawnWaveRoutine;
    public float BellTime;
    public Animator Wave1;
    public Animator Wave2;
    public Animator Wave3;
    public Animator Wave4;
    public Animator Wave5;
    /// <summary>
    /// Instantiated but inactive enemies that Update places and activates.
    /// </summary>
    private List<GameObject> EnemiesToActivate = new List<GameObject>();

    /// <summary>
    /// Wave enemies added by SpawnNextWave and removed as they report through LastInWave.
    /// </summary>
    private List<AbstractEnemyController> Wave = new List<AbstractEnemyController>();

    public static WaveManager Instance;

    // Awake is called when the script instance is being loaded.
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }
    void Start()
    {
        WaveAudioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (SpawnInProgress)
        {
            SpawnTimer += Time.deltaTime;
            // The loop can activate several enemies in one frame when a frame lasts longer than
            // SpawnTime.
            while (SpawnTimer > SpawnTime && EnemiesToActivate.Count > 0)
            {
                // Subtracting instead of resetting keeps the leftover time, so the average rate
                // holds.
                SpawnTimer -= SpawnTime;
                GameObject enemyToActivate = EnemiesToActivate[UnityEngine.Random.Range(0, EnemiesToActivate.Count)];
                EnemiesToActivate.Remove(enemyToActivate);
                enemyToActivate.transform.position = RandomSpawnLocation();
                enemyToActivate.SetActive(true);
            }
            if (EnemiesToActivate.Count == 0)
            {
                SpawnInProgress = false;
            }
        }
        if (ContinuousSpawnActive)
        {
            ContinuousSpawnTimer += Time.deltaTime;
            if (ContinuousSpawnTimer >= ContinuousSpawnInterval)
            {
                ContinuousSpawnTimer -= ContinuousSpawnInterval;
                // These clickers are never added to Wave, so they do not count in LastInWave.
                Instantiate(EnemyPrefabs[EnemyType.CLICKER], RandomSpawnLocation(), Quaternion.identity);
            }
        }
    }

    public void InitSpawnNextWave()
    {
        if (SpawnInProgress)
        {
            throw new System.Exception("There is already a wave being spawned");
        }
        if (WaveCounter >= Waves.Count)
        {
            throw new System.Exception("trying to spawn a wave that is not set");
        }

        // WaveCounter counts the waves already spawned, so 0 means the first wave.
        if (WaveCounter == 0)
        {
            WaveAudioSource.clip = FirstWaveClip;
            WaveAudioSource.Play ();
            Wave1.gameObject.SetActive(true);
            SpawnWaveRoutine = StartCoroutine(SpawnWaveAfterAudio());
            
        }
        else if (WaveCounter > 0)
        {
            WaveAudioSource.clip = Bell;
            WaveAudioSource.Play ();
            SpawnWaveRoutine = StartCoroutine(SpawnWaveAfterAudio());
            
        }

        // WaveCounter values 1 to 4 show the banners Wave2 to Wave5.
        if (WaveCounter == 1)
        {
            Wave2.gameObject.SetActive(true);
        }
        
        if (WaveCounter == 2)
        {
            Wave3.gameObject.SetActive(true);
        }
        
        if (WaveCounter == 3)
        {
            Wave4.gameObject.SetActive(true);
        }
        
        if (WaveCounter == 4)
        {
            Wave5.gameObject.SetActive(true);
        }
    }
    public IEnumerator SpawnWaveAfterAudio()
    {
        Ambience.Instance.FadeQuiet();
        // The first wave waits a fixed BellTime rather than for its clip to end.
        if (WaveAudioSource.clip.Equals(FirstWaveClip))
        {
            yield return new WaitForSeconds(BellTime);
        }
        else
        {
            // Bell waves wait until the clip has finished.
            yield return new WaitUntil(() => WaveAudioSource.isPlaying == false);
        }
        Ambience.Instance.FadeIn();
        SpawnNextWave();
    }
    public void Skip()
    {
        if (SpawnWaveRoutine != null)
        {
            StopCoroutine(SpawnWaveRoutine);
            SpawnWaveRoutine = null;
        }
        WaveAudioSource.Stop();
        Ambience.Instance.FadeIn();
        SpawnNextWave();
    }

    private void SpawnNextWave()
    {

        // WaveCounter still holds the index of the wave being spawned, so 1 is the second wave.
        if (WaveCounter == 1)
        {
            ContinuousSpawnActive = true;
        }

        foreach (KeyValuePair<EnemyType, int> EnemyDefinition in Waves[WaveCounter])
        {
            for (int i = 0; i < EnemyDefinition.Value; i++)
            {
                GameObject enemy = Instantiate(EnemyPrefabs[EnemyDefinition.Key]);
                enemy.SetActive(false);
                EnemiesToActivate.Add(enemy);
                Wave.Add(enemy.GetComponent<AbstractEnemyController>());
            }
        }

        // Incremented after Waves[WaveCounter] is read, so it now counts the spawned waves.
        WaveCounter++;
        // Spreads activation evenly, e.g. WaveDuration 30 with 15 enemies activates one every 2 s.
        SpawnTime = WaveDuration / EnemiesToActivate.Count;
        SpawnTimer = 0.0f;
        SpawnInProgress = true;
        // The altar countdown starts only once the wave's enemies exist.
        AltarRef.StartTimer();
    }

    private Vector2 RandomSpawnLocation()
    {
        // Treats WorldArea's scale as width and height around its position, and draws uniform
        // points until one lies outside the camera view.
        Vector2 location;
        bool inScreen = false;
        do
        {
            location = new Vector2(Random.Range(-WorldArea.localScale.x / 2.0f, WorldArea.localScale.x / 2.0f), Random.Range(-WorldArea.localScale.y / 2.0f, WorldArea.localScale.y / 2.0f));
            location += new Vector2(WorldArea.position.x, WorldArea.position.y);

            //are we in the view of the camera
            var target = WorldBorderManager.ShortestPath(location, Camera.main.transform.position);
            // The point is on screen when the offset from the camera is within the half-height
            // orthographicSize and the half-width orthographicSize times aspect.
            inScreen = Mathf.Abs(target.y) <= Camera.main.orthographicSize && Mathf.Abs(target.x) <= Camera.main.orthographicSize * Camera.main.aspect;
        } while (inScreen);
        
        return location;
    }

    /// <summary>
    /// Returns true only when Enemy is the last one left in Wave and more waves remain. If it is
    /// the last enemy of the final wave, the game ends as a win and the method returns false. In
    /// any other case it just removes Enemy.
    /// </summary>
    public bool LastInWave(AbstractEnemyController Enemy)
    {
        if (Wave.Count == 1 && Wave.Contains(Enemy))
        {
            Wave.Clear();
            // WaveCounter equals Waves.Count only after the final wave has spawned.
            if(WaveCounter == Waves.Count)
            {
                UIManager.Instance.FinishGame(true);
                return false;
            }
            return true;
        }
        else
        {
            Wave.Remove(Enemy);
            return false;
        }
    }
}
