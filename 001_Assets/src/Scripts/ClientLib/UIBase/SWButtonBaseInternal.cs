/*
 * A button that shows the shared tooltip while the pointer is over it, but only when ToolTipText
 * is non-empty. On enter it shows the text and optional texture at a point from ComputePosition;
 * on exit it hides the same ToolTipBaseInternal.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[AddComponentMenu("")]
public class SWButtonBaseInternal : Button
{
	public Text ButtonText;

	public string ToolTipText;		// Once tooltip text set, tooltip should be showed when mouse entered
	public Texture ToolTipTexture;

	public override void OnPointerEnter(PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);

		if (!string.IsNullOrEmpty(ToolTipText))
		{
			ToolTipBaseInternal.Instance.Show(ToolTipText, ComputePosition(), ToolTipTexture);
		}
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);

		if (!string.IsNullOrEmpty(ToolTipText))
		{
			ToolTipBaseInternal.Instance.Hide();
		}
	}

	/// <summary>
	/// Puts the point beside the button on the side of the screen with more room. Rect sizes are
	/// multiplied by UIManager.CanvasScaleFactor so they share units with the position, which is
	/// compared directly with Screen.width and Screen.height.
	/// </summary>
	Vector2 ComputePosition()
	{
		float x = gameObject.transform.position.x;
		float y = gameObject.transform.position.y;

		RectTransform buttonRectTransform = (RectTransform)transform;
		RectTransform toolTipRectTransform = (RectTransform)ToolTipBaseInternal.Instance.transform;

		float buttonWidth = buttonRectTransform.rect.width * UIManager.CanvasScaleFactor;
		float buttonHeight = buttonRectTransform.rect.height * UIManager.CanvasScaleFactor;
		float toolTipWitdh = toolTipRectTransform.rect.width * UIManager.CanvasScaleFactor;
		float toolTipHeight = toolTipRectTransform.rect.height * UIManager.CanvasScaleFactor;

		if (2.0f * x <= Screen.width) // | <button>toolTip |
		{
			if (2.0f * y >= Screen.height) // <button>toolTip
			{
				// x is the button's right edge and y its bottom edge. For example, pivot.x 0.5,
				// scaled width 100 and x 200 on a 1920-wide screen give 200 + 0.5 * 100 = 250.
				x = gameObject.transform.position.x + (1.0f - buttonRectTransform.pivot.x) * buttonWidth;
				y = gameObject.transform.position.y - buttonRectTransform.pivot.y * buttonHeight;
			}
			else // toolTip
				// <button>
			{
				x = gameObject.transform.position.x + (1.0f - buttonRectTransform.pivot.x) * buttonWidth;
				y = gameObject.transform.position.y + (1.0f - buttonRectTransform.pivot.y) * buttonHeight + toolTipHeight;
			}
		}
		else // | toolTip <button> |
		{
			if (2.0f * y >= Screen.height) // toolTip<button>
			{
				// In the right half, x is the button's left edge minus the tooltip width.
				x = gameObject.transform.position.x - buttonRectTransform.pivot.x * buttonWidth - toolTipWitdh;
				y = gameObject.transform.position.y - buttonRectTransform.pivot.y * buttonHeight;
			}
			else // toolTip
				// <button>
			{
				x = gameObject.transform.position.x - buttonRectTransform.pivot.x * buttonWidth - toolTipWitdh;
				// In the lower half, y is the button's top edge plus the tooltip height.
				y = gameObject.transform.position.y + (1.0f - buttonRectTransform.pivot.y) * buttonHeight + toolTipHeight;
			}
		}

		return new Vector2(x, y);
	}
}
