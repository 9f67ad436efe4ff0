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
            Texture2D tex = AssetLoader.LoadAsset(AppBootstrap.GetAssetUrl(item.Icon), false, false);
            Icon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }
}
