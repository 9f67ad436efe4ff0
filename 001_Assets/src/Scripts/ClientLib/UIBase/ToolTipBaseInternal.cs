/*
 * A single tooltip shared through the static Instance, which Awake sets before hiding the object.
 * Show moves it to the given point, sizes it from the text length and switches between the
 * text-only and text-with-image layouts.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class ToolTipBaseInternal : MonoBehaviour
{
	public Text TipText;
	public Text TipTextWithImage;
	public RawImage TipImage;
	public RectTransform TipRect;
	public GameObject TipImagePanelObj;

	protected static ToolTipBaseInternal _self;
	public static ToolTipBaseInternal Instance
	{
		get
		{
			return _self;
		}
	}

	public void Show(string content, Vector2 position, Texture texture = null)
	{
		float lineHeight = 26.0f;

		gameObject.transform.position = new Vector3(position.x, position.y, 0.0f);

		float tipTextHeight = 64.0f;
		float tipTextWidth = 120.0f;

		if (texture != null)
		{
			TipImage.texture = texture;

			// Image should be square
			tipTextHeight = TipImage.rectTransform.rect.width + 30.0f;
			tipTextWidth += TipImage.rectTransform.rect.width;

			// With an image, fitting assumes about 8 units per character, and the width gains
			// another image width after the fit.
			while (content.Length > (tipTextWidth / 8.0f) * (tipTextHeight / lineHeight))
			{
				tipTextHeight += lineHeight;
				tipTextWidth += lineHeight * 2;
			}

			tipTextWidth += TipImage.rectTransform.rect.width;
			TipTextWithImage.text = content;
			TipText.gameObject.SetActive(false);
			TipTextWithImage.gameObject.SetActive(true);
			TipImagePanelObj.SetActive(true);
		}
		else
		{
			// Grows the box until the text fits at about 10 units per character. With 40
			// characters, 40 > 12 * 64 / 26 ≈ 29.5, so one step gives 172 x 90, which holds about
			// 59.
			while (content.Length > (tipTextWidth / 10.0f) * (tipTextHeight / lineHeight))
			{
				tipTextHeight += lineHeight;
				tipTextWidth += lineHeight * 2;
			}

			TipText.text = content;
			TipText.gameObject.SetActive(true);
			TipTextWithImage.gameObject.SetActive(false);
			TipImagePanelObj.SetActive(false);
		}

		TipRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tipTextWidth);
		TipRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tipTextHeight);

		TipRect.SetAsLastSibling();
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void Awake()
	{
		_self = this;
		gameObject.SetActive(false);
	}
}
