// Stand-in for the Unity engine's audio, particles, rendering components, lights and cameras: they
// hold the state the scripts set and read (what plays and for how long, materials, colours, lines);
// nothing is rendered or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] bool looping;
        [NonSerialized] float playingUntil = -1f;

        public bool isPlaying
        {
            get
            {
                ThrowIfDestroyed();
                return looping || Time.time < playingUntil;
            }
        }

        public void Play()
        {
            ThrowIfDestroyed();
            if (clip == null)
            {
                return;
            }
            looping = loop;
            playingUntil = Time.time + clip.length;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
            {
                playingUntil = Mathf.Max(playingUntil, Time.time + oneShot.length);
            }
        }

        public void Stop()
        {
            looping = false;
            playingUntil = -1f;
        }
    }

    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public MinMaxCurve startSpeed = 5f;
        public float simulationSpeed = 1f;
        public ParticleSystemStopAction stopAction;
        public MinMaxCurve rateOverTime = 10f;
        public List<Burst> bursts = new List<Burst>();
        [NonSerialized] bool playing;
        [NonSerialized] bool paused;
        [NonSerialized] float playedFor;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public bool isPlaying => playing;
        public bool isStopped => !playing && !paused;

        public void Play()
        {
            if (!playing)
            {
                playedFor = paused ? playedFor : 0f;
            }
            playing = true;
            paused = false;
        }

        public void Pause()
        {
            if (playing)
            {
                playing = false;
                paused = true;
            }
        }

        public void Stop()
        {
            bool wasRunning = playing || paused;
            playing = false;
            paused = false;
            if (wasRunning && stopAction == ParticleSystemStopAction.Destroy)
            {
                Destroy(gameObject);
            }
        }

        public void Clear() { }

        internal override void Activate()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        internal override void Tick()
        {
            if (!playing)
            {
                return;
            }
            playedFor += Time.deltaTime * simulationSpeed;
            if (!loop && playedFor >= duration)
            {
                Stop();
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.loop; set => system.loop = value; }
            public bool playOnAwake { get => system.playOnAwake; set => system.playOnAwake = value; }
            public MinMaxCurve startSpeed { get => system.startSpeed; set => system.startSpeed = value; }
            public float simulationSpeed { get => system.simulationSpeed; set => system.simulationSpeed = value; }
            public ParticleSystemStopAction stopAction { get => system.stopAction; set => system.stopAction = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value; }

            public void SetBurst(int index, Burst burst)
            {
                while (system.bursts.Count <= index)
                {
                    system.bursts.Add(new Burst(0f, 0f));
                }
                system.bursts[index] = burst;
            }

            public Burst GetBurst(int index) => system.bursts[index];
        }

        public struct Burst
        {
            public float time;
            public MinMaxCurve count;

            public Burst(float time, float count)
            {
                this.time = time;
                this.count = count;
            }
        }

        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                constantMin = constant;
                constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public float constant { get => constantMax; set => constantMax = value; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);

            public override string ToString() => constantMin == constantMax ? constantMax.ToString() : constantMin + " .. " + constantMax;
        }
    }

    public sealed class Shader : Object
    {
        internal static readonly Dictionary<string, float> globals = new Dictionary<string, float>();

        public static void SetGlobalFloat(string propertyName, float value) => globals[propertyName] = value;
        public static float GetGlobalFloat(string propertyName) => globals.TryGetValue(propertyName, out float value) ? value : 0f;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        [NonSerialized] internal Renderer owner;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            shader = source.shader;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] materialList = new Material[1];

        public Material sharedMaterial { get => materialList.Length > 0 ? materialList[0] : null; set => materialList = new[] { value }; }

        /// <summary>
        /// As in Unity, reading material gives this renderer its own copy of the shared material.
        /// </summary>
        public Material material
        {
            get
            {
                if (materialList.Length == 0)
                {
                    return null;
                }
                materialList[0] = Own(materialList[0]);
                return materialList[0];
            }
            set => materialList[0] = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < materialList.Length; i++)
                {
                    materialList[i] = Own(materialList[i]);
                }
                return (Material[])materialList.Clone();
            }
            set => materialList = (Material[])value.Clone();
        }

        Material Own(Material m)
        {
            if (m == null || m.owner == this)
            {
                return m;
            }
            return new Material(m) { owner = this };
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class Mesh : Object
    {
        Vector3[] vertexList = new Vector3[0];

        public Vector3[] vertices { get => (Vector3[])vertexList.Clone(); set => vertexList = (Vector3[])value.Clone(); }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] Mesh ownMesh;

        public Mesh mesh
        {
            get
            {
                if (ownMesh == null)
                {
                    ownMesh = new Mesh { name = sharedMesh?.name, vertices = sharedMesh != null ? sharedMesh.vertices : new Vector3[0] };
                }
                return ownMesh;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public float startWidth = 1f;
        public float endWidth = 1f;
        Vector3[] points = new Vector3[0];

        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    public class SpriteRenderer : Renderer
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (go.activeInHierarchy && camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }
}
