using UnityEngine;

[System.Serializable]
public class Sounds
{

    public AudioManager.SFX SFX;
    public AudioClip clip;

    /// <summary>
    /// arrayIndex must be within refArray, or the indexer throws.
    /// </summary>
    public static AudioClip GetClip(AudioManager.SFX currentSound, int arrayIndex)
    {
        //Loops through array of sounds, if the currentSound enum is found it returns its clip, otherwise null
        foreach(Sounds sound in AudioManager.refArray[arrayIndex].soundEffects)
        {
            if(sound.SFX == currentSound)
            {
                return sound.clip;
            }
        }

        return null;
    }
}
