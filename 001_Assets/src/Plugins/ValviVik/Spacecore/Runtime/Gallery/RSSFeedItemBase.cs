/*
 * Fills a Unity UI row from one RSS item. Init formats the publish date in local time and prefixes
 * forum links with a coloured category tag. It strips HTML and whitespace runs from the
 * description. It hides the Alternate image when the index is even.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class RSSFeedItemBaseInternal : MonoBehaviour
{
	public Text Date;
	public Text Title;
	public Text Description;
	public Text Comments;
	public Text Author;

	public Image Alternate;

	public string DateFormat = "MMM d h:mm tt";

	/// <summary>
	/// The non-greedy match removes each tag separately, so text between two tags survives; for
	/// example "&lt;b&gt;Hi&lt;/b&gt;" becomes "Hi".
	/// </summary>
	internal static string StripHTML(string input)
	{
		return System.Text.RegularExpressions.Regex.Replace(input, "<.*?>", string.Empty);
	}

	internal void Init(RssItem item, int c)
	{
		if (Date != null)
			Date.text = DateTime.Parse(item.pubDate).ToLocalTime().ToString(DateFormat);

		if(item.link.Contains("forum.example"))
        {
			// Only the first matching path segment sets the tag, and links with none get an empty
			// prefix. The tags use rich-text colour markup.
			string tg = "";
			if (item.link.Contains("/bug_reports/"))
				tg = "<color=#ff7e00ff>Bug Report</color> ";
			else if (item.link.Contains("/feature_requests/"))
				tg = "<color=#9cff5aff>Feature Request</color> ";
			else if (item.link.Contains("/news/"))
				tg = "<color=#ffd65aff>News</color> ";
			else if (item.link.Contains("/fan_art/"))
				tg = "<color=#5aafffff>Fan Art</color> ";
			else if (item.link.Contains("/community/"))
				tg = "<color=#a0ff5aff>Community</color> ";
			else if (item.link.Contains("/events/"))
				tg = "<color=#5affe6ff>Events</color> ";
			else if (item.link.Contains("/general_discussion/"))
				tg = "<color=#5a89ffff>General Discussion</color> ";

			if (Title != null)
				Title.text = tg + item.title;
        }
		else if (Title != null)
			Title.text = item.title;

		if (Description != null)
			Description.text = (StripHTML(item.description).Replace("  ", "").Replace("\t", "").Replace("\n\n", "").Replace("&nbsp;", " ").Trim());
		if (Comments != null) 
			Comments.text = item.comments.ToString("F0");
		if(Author != null)
			Author.text = item.creator;

		// An even c hides Alternate, so when c counts up the shown images alternate.
		if((c % 2) == 0)
        {
			if (Alternate != null)
				Alternate.enabled = false;
        }
    }
}
