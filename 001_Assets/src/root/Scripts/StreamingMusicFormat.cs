/// <summary>
/// Audio format of streamed music; MP3, the first member, is the enum's default value.
/// </summary>
public enum StreamingMusicFormat
{
    MP3,
    OggVorbis
}
