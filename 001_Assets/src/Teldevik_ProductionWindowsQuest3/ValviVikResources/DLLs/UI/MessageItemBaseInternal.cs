/*
 * Fills one chat line and returns its height for the list to stack. Init formats a "/me" emote as
 * coloured sender text with no name button, and any other message as a name button with a time
 * plus the text. It copies a tag-free version into an input field and hides that field's text for
 * messages carrying anchor markup.
 */
using UnityEngine;
using UnityEngine.UI;

using ValviVik.Teldevik;

using System.Text.RegularExpressions;

using System;

[AddComponentMenu("")]
public class MessageItemBaseInternal : MonoBehaviour
{
	//- Attribute(s) -

	public Button NameButton;
	public Text ButtonText;
	public RawImage ButtonImg;
	public Text MessageText;
	public ChatMessageInfo Message;
	public RectTransform ItemRect;
	public float Height;

    #region Button(s)
    public void ButtonOnClick()
    {
        if (Message.SenderID > 0)
            UIManager.PlayerWin.Show(Message.SenderID);
    }
    #endregion

    #region Method(s) -
    /// <summary>
    /// Init
    /// </summary>
    /// <param name="message"></param>
    public float Init(ChatMessageInfo message)
	{
		// Read before the content changes, so the returned height is the prefab's, scaled by the
		// canvas factor, and does not grow with longer text.
		Height = ItemRect.rect.height;

		Message = message;

		if (Message != null)
		{
			if (Message.Contents.StartsWith("/me "))
			{
				NameButton.gameObject.SetActive(false);

				MessageText.alignment = TextAnchor.LowerLeft;
				
				VerticalLayoutGroup vlg = NameButton.transform.parent.GetComponent<VerticalLayoutGroup>();

				if (vlg != null)
				{
					vlg.padding.top = 10;
					vlg.padding.bottom = 10;
				}

				string color = "C7EF53FF";

				// System emotes use the colour marked below. Other emotes are centred, with the
				// background Image turned off.
				bool isSentFromSystem = (Message.Channel.Type == ChannelType.System);

				if (isSentFromSystem)
					color = "FF0072FF"; //pink

				if (!isSentFromSystem)
				{
					MessageText.alignment = TextAnchor.UpperCenter;
					GetComponent<Image>().enabled = false;
				}

				// Replace removes every "/me " in the text, not only the leading one.
				MessageText.text = "<color=#" + color + "><b>" + Message.Sender + "</b></color> " + Message.Contents.Replace("/me ", "") ?? "";

				// Lazily strips anything shaped like a tag or an entity. "<b>Ann</b> waves &amp;
				// hi" becomes "Ann waves  hi".
				Field.text = Regex.Replace(MessageText.text, "<.*?>|&.*?;", "").Trim();

			}
			else
			{
				ButtonText.text = Message.Sender + " [" + Message.MsgTime.ToShortTimeString() + "] :";
				MessageText.text = Message.Contents;

				Field.text = Regex.Replace(MessageText.text, "<.*?>|&.*?;", "").Trim();
			}
			
			// Hidden only when the contents hold both "<a name=" and "</a>".
			InputText.gameObject.SetActive(!(Message.Contents.Contains("<a name=") && Message.Contents.Contains("</a>")));
		}

        gameObject.SetActive(true);

        // A null message still activates the row and returns the height.
        return Height * UIManager.CanvasScaleFactor;
	}

	/// <summary>
	/// Moves the message item.
	/// </summary>
	/// <param name="height">Height.</param>
	public void MoveMessageItem(float height)
	{
    }

    /// <summary>
    /// Dispose this instance.
    /// </summary>
    public void Dispose()
	{
		DestroyObject(gameObject);
	}
	#endregion

    public InputField Field;
    public Text InputText;
}
