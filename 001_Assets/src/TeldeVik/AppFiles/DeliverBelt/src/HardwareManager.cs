// The device the client runs on, as scripts see it.
public class HardwareManager
{
    public static readonly HardwareManager Instance = new HardwareManager();

    public bool IsVREnabled
    {
        get { return App.PlatformChecks.IsVrActive(); }
    }
}
