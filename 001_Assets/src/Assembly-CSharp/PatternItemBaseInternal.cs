using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik;
using App;

/// <summary>
/// 
/// This class is for item(patterns) of 'Shop Item Detail Window'.
/// Please refer to 'PatternItem' prefab located in Prefabs folder.
/// 
/// </summary>
[AddComponentMenu("")]
public class PatternItemBaseInternal : MonoBehaviour
{
    public RawImage IconImg;
    public GameItemPattern _pattern;
    public SWButtonBaseInternal ItemBtn;
    private System.Action<GameItemPattern> _onClick;

    public void Init(GameItemPattern pattern, System.Action<GameItemPattern> onClick = null)
    {
        _pattern = pattern;
        _onClick = onClick;

        // download image
        if(!string.IsNullOrEmpty(pattern.IconURL))
        {
            IconImg.texture = AssetLoader.Texture2DFromUrl(AppBootstrap.GetAssetUrl(pattern.IconURL), false, false);
        }
        else
        {
            IconImg.texture = AssetLoader.Texture2DFromResources("Interface/MissingInventoryItem");
        }
        ItemBtn.ToolTipText = pattern.PatternName + (pattern.ColourSlots > 0 ? " " + Translation.Get("ShopItemCustomisable") : "");
        gameObject.SetActive(true);
    }

    /// <summary>
    /// This is item button's onClick listener
    /// </summary>
    public void ItemOnClick()
    {
        if (_onClick != null)
            _onClick(_pattern);
    }

    public void Dispose()
    {
        DestroyObject(gameObject);
    }
}
