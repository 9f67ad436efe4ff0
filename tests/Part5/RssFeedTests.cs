/*
 * Feed builds an inactive item template with a Title text and an inactive feed object. It sets the
 * URL, item cap, template, loading object and container, then activates the feed and waits for
 * loading to go off. One test reads a three-item RSS file through a file URI; the other points at
 * a path the host doesn't serve.
 */
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("PlayMode")]
public class RssFeedTests
{
	static RSSUIFeedBaseInternal Feed(string url, int max)
	{
		PlayMode.Reset();
		var template = new GameObject("Item");
		var item = template.AddComponent<RSSFeedItemBaseInternal>();
		item.Title = new GameObject("Title").AddComponent<Text>();
		item.Title.transform.SetParent(template.transform);
		// The template is deactivated after its Title child is attached, so its rows start from an
		// inactive copy.
		template.SetActive(false);
		var go = new GameObject("Feed");
		go.SetActive(false);
		var feed = go.AddComponent<RSSUIFeedBaseInternal>();
		feed.URL = url;
		feed.MaxItems = max;
		feed.Template = item;
		feed.Loading = new GameObject("Loading");
		feed.Container = new GameObject("Container").AddComponent<RectTransform>();
		go.SetActive(true);
		PlayMode.RunUntil(() => !feed.Loading.activeSelf, 300);
		return feed;
	}

	[Fact]
	public void FeedShowsUpToMaxItemsWithForumSectionTags()
	{
		// Putting the process id in the name keeps separate test processes from writing the same
		// file.
		string file = Path.Combine(Path.GetTempPath(), "part5-feed-" + System.Environment.ProcessId + ".xml");
		// The first item links under news and has an escaped HTML description. The second links
		// under bug_reports with no description, and the third points to another host.
		File.WriteAllText(file, "<rss version=\"2.0\"><channel><title>t</title>"
			+ "<item><title>Patch</title><link>https://forum.example/news/1</link><description>&lt;p&gt;new&lt;/p&gt;</description></item>"
			+ "<item><title>Crash</title><link>https://forum.example/bug_reports/2</link></item>"
			+ "<item><title>Third</title><link>https://other.example/3</link></item></channel></rss>");
		var feed = Feed(new System.Uri(file).AbsoluteUri, 2);

		Assert.False(feed.Loading.activeSelf);
		// MaxItems of 2 drops the third item.
		Assert.Equal(2, feed.Container.childCount);
		// The coloured tag comes from the link's path section, so /news/ gives News and
		// /bug_reports/ gives Bug Report, each placed before the title.
		Assert.Equal("<color=#ffd65aff>News</color> Patch", feed.Container.GetChild(0).GetComponentInChildren<Text>().text);
		Assert.Equal("<color=#ff7e00ff>Bug Report</color> Crash", feed.Container.GetChild(1).GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void UnreachableFeedHidesLoadingAndShowsNothing()
	{
		var feed = Feed(Host.Server + "/no-such-feed.xml", 5);
		Assert.False(feed.Loading.activeSelf);
		// A failed fetch still turns the loading object off and adds no rows.
		Assert.Equal(0, feed.Container.childCount);
	}
}
