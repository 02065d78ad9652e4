/*
 * Plays sound effects chosen by enum and array index. Callers invoke the playAudio or stopAudio
 * delegates, which Start wires to Play and Stop. Start also copies the inspector-filled SFXArrays
 * into the static refArray, and Sounds.GetClip searches that array, so playback only works after
 * this Start has run. Play takes the first entry in refArray[index] whose SFX matches the request
 * and fires its clip once on the given AudioSource. Stop halts that source.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Empty until Start adds Play, so invoking it before then throws a NullReferenceException.
    /// </summary>
    public System.Action<AudioSource, AudioManager.SFX, int> playAudio;
    public System.Action<AudioSource, float, float> stopAudio;
    public AudioManager.SoundArray[] SFXArrays;
    /// <summary>
    /// Static, so it is shared with Sounds.GetClip; if several AudioManagers exist, the last one to
    /// run Start sets it.
    /// </summary>
    public static AudioManager.SoundArray[] refArray;


    /// <summary>
    /// Inspector entries are matched against these values, and Unity stores enum fields by number,
    /// so inserting or reordering members shifts what saved entries point to.
    /// </summary>
    public enum SFX
    {
        Player_Jump,
        Player_Dash,
        Player_Impact,
        Player_Charge,
        Player_DeCharge,
        Player_Kick,
        Player_Move,
        Tether_Start,
        Tether_End,
        Tether_Move,
        Sphere_Player_Impact,
        Sphere_Win,
        Playground_Stomp,
        Playground_Geysir,
        Playground_Pinata_Bang,
        Playground_Swing_Woosh,
        Kaktini_Collision_1,
        Kaktini_Collision_2,
        Kaktini_Collision_3,
        Kaktini_Collision_4,
        Kaktini_FastSpeed_1,
        Kaktini_FastSpeed_2,
        Kaktini_FastSpeed_3,
        Kaktini_FastSpeed_4,
        Kaktini_SlowSpeed_1,
        Kaktini_SlowSpeed_2,
        Kaktini_SlowSpeed_3,
        Kaktini_OnKick_1,
        Kaktini_OnKick_2,
        Kaktini_onKick_3,
        Kaktini_Complain_1,
        Kaktini_Complain_2,
        Kaktini_Complain_3,
        Kaktini_Laugh_1,
        Kaktini_Laugh_2,
        Kaktini_Laugh_3,
        Kaktini_Idle_Sneeze_1,
        Kaktini_Idle_Sneeze_2,
        Kaktini_Idle_Annoy,
        Kaktini_Idle_Snore,
        Kaktini_Idle_Yawn,
        Kaktini_Tether_1,
        Kaktini_Tether_2,
        Kaktini_UnTether_1,
        Kaktini_UnTether_2,
        Player_Squish,
        Player_Stretch,
        Player_Burning,
        Playground_Checkpoint,
        Kaktini_Spawn,
        Player_Collision_Voice_1,
        Player_Collision_Voice_2,
        Player_Collision_Voice_3,
        Player_Collision_Voice_4,
        Player_Collision_Voice_5,
        Player_Collision_Voice_6,
        Player_FastSpeed_Voice_1,
        Player_FastSpeed_Voice_2,
        Player_FastSpeed_Voice_3,
        Player_Dash_Voice_1,
        Player_Dash_Voice_2,
        Player_Dash_Voice_3,
        Player_SpawnRespawn_Voice_1,
        Player_SpawnRespawn_Voice_2,
        Player_SphereSpawn_Voice_1,
        Player_Kick_Voice_1,
        Player_Kick_Voice_2,
        Player_Kick_Voice_3,
        Player_Success_Voice_1,
        Player_Success_Voice_2,
        Player_Success_Voice_3,
        Playground_Rock_Entry,
    }

    void Start()
    {
        playAudio += Play;
        stopAudio += Stop;
        refArray = SFXArrays;
    }

    /// <summary>
    /// index picks the SoundArray to search, e.g. (src, SFX.Player_Dash, 0) looks for a Player_Dash
    /// entry in SFXArrays[0]; an index past the array's end throws.
    /// </summary>
    public void Play(AudioSource audio, SFX sound, int index)
    {
        AudioClip clip = Sounds.GetClip(sound, index);
        audio.PlayOneShot(clip);
    }

    public void Stop(AudioSource audio, float duration, float targetVolume)
    {
        audio.Stop();
    }


    /// <summary>
    /// Serializable so each group of sounds can be filled in as a nested array in the inspector.
    /// </summary>
    [System.Serializable]
    public class SoundArray
    {
        public Sounds[] soundEffects;

        public SoundArray.Enumerator GetEnumerator()
        {
            return new SoundArray.Enumerator();
        }

        public class Enumerator
        {
            public bool MoveNext()
            {
                if(Current == null)
                {
                    Current = new Sounds();
                    return true;
                }
                else
                {
                    Current = null;
                    return false;
                }
            }
            public void Reset()
            {
                Current = null;
            }

            public Sounds Current { get; private set; }
        }
    }

}
