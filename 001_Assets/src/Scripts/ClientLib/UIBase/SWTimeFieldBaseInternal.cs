/*
 * A button whose label shows the current UTC time, refreshed every frame in Update, and whose
 * hover tooltip lists the time in each configured zone. On pointer enter it builds one line per
 * TimezoneName and shows them through ToolTipBaseInternal.Instance at a point from
 * ComputePosition, placed as in SWButtonBaseInternal. On pointer exit it hides the tooltip
 * whenever any zones are configured.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One tooltip row: a display name and two system time-zone IDs tried in order, since the IDs
/// FindSystemTimeZoneById accepts depend on the system it runs on.
/// </summary>
[Serializable]
public class TimezoneName
{
	public string Name;
	public string TZName1;
	public string TZName2;
}

public class SWTimeFieldBaseInternal : Button
{
	public Text ButtonText;

	public TimezoneName[] TimeZones;
	public bool ShowTimezone = true;

	public override void OnPointerEnter(PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);
		// No tooltip appears when no zones are configured or the system lists none.
		if (TimeZones.Length > 0 && TimeZoneInfo.GetSystemTimeZones().Any())
		{
			string message = string.Join("\n", TimeZones.Select(zone =>
			{
				// Only TimeZoneNotFoundException falls through to TZName2 and then to the
				// "??:??:??" placeholder; other exceptions are not caught here.
				try
				{
					// "h:mm:ss tt" gives a 12-hour time with an AM/PM designator, such as "3:07:09
					// PM".
					return zone.Name + ": " +
						TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(zone.TZName1)).ToString("h:mm:ss tt");
				}
				catch (TimeZoneNotFoundException)
				{
					try
					{
						return zone.Name + ": " +
							TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(zone.TZName2)).ToString("h:mm:ss tt");
					}
					catch (TimeZoneNotFoundException)
					{
						return zone.Name + ": ??:??:??";
					}
				}
			}).ToArray());
			ToolTipBaseInternal.Instance.Show(message, ComputePosition());
		}
	}

	public void Update()
	{
		if (ButtonText != null)
			ButtonText.text = System.DateTime.UtcNow.ToString("h:mm tt") + (ShowTimezone ?
				" UTC" : "");
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);

		if (TimeZones.Length > 0)
		{
			ToolTipBaseInternal.Instance.Hide();
		}
	}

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
				x = gameObject.transform.position.x - buttonRectTransform.pivot.x * buttonWidth - toolTipWitdh;
				y = gameObject.transform.position.y - buttonRectTransform.pivot.y * buttonHeight;
			}
			else // toolTip
				// <button>
			{
				x = gameObject.transform.position.x - buttonRectTransform.pivot.x * buttonWidth - toolTipWitdh;
				y = gameObject.transform.position.y + (1.0f - buttonRectTransform.pivot.y) * buttonHeight + toolTipHeight;
			}
		}

		return new Vector2(x, y);
	}
}
