/// <summary>
/// Index of the AudioManager sound array each group of sounds is played from.
/// </summary>
public enum SFXMixerChannels
{
    player,
    sphere,
    collision,
    environment,
    voice
}
