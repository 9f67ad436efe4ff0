/*
 * Builds an inactive photo-item template with Name, Description and Image children and an inactive
 * gallery panel, then turns the panel on and waits for its loading object to go off. The panel
 * stays inactive until Template, Loading, MaxItems and TemplateRoot are all set, so its start-up
 * code never sees a half-built setup. The rows are then read back from the item components under
 * TemplateRoot.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The gallery panel fetches the photo feed on Start and shows up to MaxItems photos with their title and the text of the description's last paragraph.
[Collection("PlayMode")]
public class FlickrGalleryTests
{
	[Fact]
	public void GalleryShowsTheFirstPhotosWithTheirOwnTextOrNoDescription()
	{
		Host.Login();
		var template = new GameObject("Photo");
		template.SetActive(false);
		var item = template.AddComponent<FlickrItemBaseInternal>();
		item.Name = new GameObject("Name").AddComponent<Text>();
		item.Description = new GameObject("Description").AddComponent<Text>();
		item.Image = new GameObject("Image").AddComponent<RawImage>();
		item.Fitter = item.Image.gameObject.AddComponent<AspectRatioFitter>();
		foreach (var c in new Component[] { item.Name, item.Description, item.Image }) c.transform.SetParent(template.transform);
		var panel = new GameObject("Gallery");
		panel.SetActive(false);
		var gallery = panel.AddComponent<FlickrGalleryBaseInternal>();
		(gallery.Template, gallery.Loading, gallery.MaxItems) = (item, new GameObject("Loading"), 2);
		gallery.TemplateRoot = new GameObject("Root").AddComponent<RectTransform>();
		panel.SetActive(true);

		Assert.True(PlayMode.RunUntil(() => !gallery.Loading.activeSelf, 300));
		var shown = gallery.TemplateRoot.GetComponentsInChildren<FlickrItemBaseInternal>().Select(i => i.Name.text + ": " + i.Description.text);
		// With MaxItems at 2 only two rows appear. The second photo has no description, so its row
		// shows the fallback text instead of a paragraph.
		Assert.Equal(new[] { "Plaza at night: The plaza lit up.", "Harbour: No Description" }, shown);
	}
}
