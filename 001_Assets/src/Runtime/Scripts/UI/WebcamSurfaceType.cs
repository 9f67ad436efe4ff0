/// <summary>
/// The surface a webcam image is shown on: a mesh renderer, or a RawImage.
/// </summary>
public enum WebcamSurfaceType
{
    MeshRenderer,
    RawImage
}
