/*
 * Displays one achievement as a row. Init fills the title, description, icon and awarded mask,
 * sizes the row from the description length, and returns its scaled height so a caller can stack
 * rows; MoveItem shifts the row down by that accumulated offset.
 */
using App;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class GoalItemBaseInternal : MonoBehaviour
{
    public RawImage IconImg;

    public Text TitleTxt;

    public Text DescriptionTxt;

    public RectTransform ItemRect;

    public float Height;

    public Image MaskImg;

    public float DefaultHeight = 100f;

    public float Init(Achievement achievement, int charactersPerLine = 15, int lineHeight = 20)
    {
        Height = DefaultHeight;
        TitleTxt.text = achievement.Name;
        DescriptionTxt.text = achievement.Description;
        IconImg.texture = AssetLoader.DownloadTexture(achievement.Icon, false, false);
        // Height is the line count, rounded up, times lineHeight plus 32; for example, 41
        // characters at 15 per line gives 3 lines and 3*20+32 = 92, which the next check raises to
        // 100.
        Height = ((achievement.Description.Length % charactersPerLine <= 0) ? (achievement.Description.Length / charactersPerLine) : (achievement.Description.Length / charactersPerLine + 1)) * lineHeight + 32;
        if (Height < DefaultHeight)
        {
            Height = DefaultHeight;
        }
        ItemRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Height);
        MaskImg.gameObject.SetActive(achievement.Awarded == 1);
        gameObject.SetActive(true);
        // The height is returned in canvas-scaled units, matching the position offsets that
        // MoveItem applies.
        return Height * UIManager.CanvasScaleFactor;
    }

    public void Dispose()
    {
        DestroyObject(gameObject);
    }

    public void MoveItem(float height)
    {
        ItemRect.position = new Vector3(ItemRect.position.x, ItemRect.position.y - height, ItemRect.position.z);
    }
}
