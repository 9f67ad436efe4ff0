/// <summary>
/// Kinds of remote load task; Texture is the only value declared.
/// </summary>
public enum RemoteLoadTaskType
{
    Texture
}
