/// <summary>
/// Two kinds of menu entry: a button or a text field.
/// </summary>
public enum MenuItemType
{
    Button,
    TextField
}
