/// <summary>
/// Startup voice chat choices: muted, off if loading fails, or on.
/// </summary>
public enum VoipDefaults
{
	DefaultMuted,
	DisableIfUnableToLoad,
	VoipOn
}
