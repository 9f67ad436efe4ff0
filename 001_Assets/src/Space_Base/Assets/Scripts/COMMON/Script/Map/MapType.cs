/// <summary>
/// Two map kinds: Local and World.
/// </summary>
public enum MapType {
	Local,
	World
}
