/*
 * Fetches the RSS feed at URL on Start and hides the loading indicator when it arrives. It then
 * destroys earlier entries and instantiates fresh copies of the template for at most MaxItems feed
 * items. Each copy gets its item and a 1-based position: c is incremented before Init, so with
 * MaxItems 5 the positions are 1 to 5.
 */
using System.Collections.Generic;
using UnityEngine;

using App;

public class RSSUIFeedBaseInternal : MonoBehaviour
{
    public string URL;
    public GameObject Loading;
    public RectTransform Container;
    public RSSFeedItemBaseInternal Template;
    public int MaxItems = 5;

    private List<GameObject> _items = new List<GameObject>();

    public RectTransform LastTransform;

    // Use this for initialization
    public void Start ()
    {
        Loading.SetActive(true);

		RssService.FetchFeed(URL, OnFeedLoaded);
    }

	private void OnFeedLoaded(Rss o)
    {
        Loading.SetActive(false);

        foreach (var i in _items)
        {
            Destroy(i);
        }
        _items.Clear();

        int c = 0;

        foreach (var v in o.channel.item)
        {
            if(c++>=MaxItems)
                break;

            var go = Instantiate(Template.gameObject);
            var r = go.GetComponent<RSSFeedItemBaseInternal>();

            go.transform.SetParent(Container, false);
            go.SetActive(true);

            _items.Add(go);

            r.Init(v,c);
        }

        // Moves LastTransform after the new entries so it stays last among the container's
        // children.
        if (LastTransform != null)
            LastTransform.SetAsLastSibling();
    }
}
