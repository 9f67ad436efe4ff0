/*
 * Fills a UI container with copies of a template entry, one per item of a gallery feed requested
 * once on Start. The loading indicator stays on until the request succeeds or fails. On success,
 * earlier entries are destroyed first and new ones are built for at most MaxItems feed items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using App;

public class FlickrGalleryBaseInternal : MonoBehaviour
{
	public GameObject Loading;

	public FlickrItemBaseInternal Template;
	public RectTransform TemplateRoot;
	private List<GameObject> _items = new List<GameObject>();
	public int MaxItems;


	// Use this for initialization
	public void Start ()
	{
		Loading.SetActive(true);

		FeedModels.RequestGalleryFeed(Pass, (s) => { Loading.SetActive(false); });
	}

	private void Pass(FeedModels.RootObject o)
    {
		Loading.SetActive(false);
		
		foreach(var item in _items)
        {
			Destroy(item);
        }

		_items.Clear();

		int count = 0;

		foreach(var j in o.items)
        {
			if (count++ >= MaxItems)
				break;

			var v = Instantiate(Template.gameObject);
			var c = v.GetComponent<FlickrItemBaseInternal>();

			v.transform.SetParent(TemplateRoot, false);
			v.SetActive(true);

			_items.Add(v);

			c.Init(j);
        }
	}
}
