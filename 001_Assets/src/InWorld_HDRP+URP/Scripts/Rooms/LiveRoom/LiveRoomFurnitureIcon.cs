using App;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Live room furniture icon.
/// </summary>
public class LiveRoomFurnitureIcon : MonoBehaviour
{
    /// <summary>
    /// The icon to set.
    /// </summary>
    public Image Icon;

    /// <summary>
    /// The name of the furniture.
    /// </summary>
    public Text Name;

    /// <summary>
    /// The inventory item.
    /// </summary>
    internal PlayerInventoryItem Item;

    /// <summary>
    /// When the icon is clicked.
    /// </summary>
    public void OnClick()
    {
    }

    /// <summary>
    /// Sets the item.
    /// </summary>
    /// <param name="item">Item.</param>
    public void Set(PlayerInventoryItem item)
    {
        Item = item;
        Name.text = item.Name;
        if (!string.IsNullOrEmpty(item.Icon))
        {
            Icon.sprite = Sprite.Create(AssetLoader.LoadAsset(AppBootstrap.GetProperFilePath(item.Icon), false, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        }
    }
}
