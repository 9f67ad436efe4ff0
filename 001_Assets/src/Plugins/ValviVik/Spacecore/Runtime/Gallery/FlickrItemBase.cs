/*
 * Fills one feed entry with the item's title and a trimmed description, then downloads an image
 * whose width-to-height ratio drives the aspect fitter.
 */
using UnityEngine;
using UnityEngine.UI;

using App;

public class FlickrItemBaseInternal : MonoBehaviour
{
	public Text Name;
	public Text Description;
	public RawImage Image;
	public AspectRatioFitter Fitter;

	internal void Init(FeedModels.Item item)
    {
		Name.text = item.title;
		Description.text = FormatDescription(item.description);

		Image.texture = null;
		Image.enabled = false;

		var link = item.media.m;

		// Only links ending in _m.jpg are rewritten, swapping that text for _b.jpg.
		if (link.EndsWith("_m.jpg"))
		{
			link = link.Replace("_m.jpg", "_b.jpg");
		}

		AssetLoader.FetchWebTexture(link, (t) =>
		{
			Image.enabled = true;
			Image.texture = t;
			Fitter.aspectRatio = (float)Image.texture.width / (float)Image.texture.height;
		}, false, true, true);
	}

	private string FormatDescription(string input)
    {
		if (input.StartsWith("<a"))
			return "No Description";

		// Keeps only the text from the last p tag onward, with p tags stripped and whitespace
		// trimmed.
		var result = input.Substring(input.LastIndexOf("<p>")).Replace("<p>", "").Replace("</p>", "").Trim();

		if (result.StartsWith("<a"))
            return "No Description";

		return result;
	}
}
