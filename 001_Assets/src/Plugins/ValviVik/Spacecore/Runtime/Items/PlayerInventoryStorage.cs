/// <summary>
/// Inventory storage that is a GameItem with string type arguments.
/// </summary>
public class PlayerInventoryStorage : GameItem<string, string>
{

}
