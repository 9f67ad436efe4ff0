/// <summary>
/// Two kinds of streamed texture source: Webcam and Desktop.
/// </summary>
public enum StreamedTextureSurfaceType
{
    Webcam,
    Desktop
}
