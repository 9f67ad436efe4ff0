/*
 * Button that writes its Tooltip into the shared UIBaseInternal.CustomTooltip each frame while
 * hovered; pointer enter and exit set the hover flag, then run the base Button handling.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal class SWuGUIButton : Button
{
    public string Tooltip;
    protected bool IsHovered;

    public void Update()
    {
        if (IsHovered)
        {
            UIBaseInternal.CustomTooltip = Tooltip;
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        IsHovered = true;
        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        IsHovered = false;
        base.OnPointerExit(eventData);
    }
}
