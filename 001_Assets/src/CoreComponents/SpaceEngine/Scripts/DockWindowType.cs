/// <summary>
/// Buttons a dock window offers: OK, OK and Cancel, or options.
/// </summary>
public enum DockWindowType
{
    Ok,
    OkCancel,
    Options
}
