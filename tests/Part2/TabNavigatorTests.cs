using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// A form with a tab navigator: Tab moves the focus down to the next field (wrapping to the top), Shift+Tab moves it up
// (wrapping to the bottom).
[Collection("PlayMode")]
public class TabNavigatorTests
{
	[Fact]
	public void TabAndShiftTabWalkTheFieldsAndWrap()
	{
		PlayMode.Reset();
		var events = new GameObject("EventSystem").AddComponent<EventSystem>();
		var form = new GameObject("LoginForm");
		form.AddComponent<TabNavigatorBaseInternal>();
		var fields = new[] { "Name", "Password", "Email" }.Select((n, i) =>
		{
			var field = new GameObject(n).AddComponent<InputField>();
			field.transform.SetParent(form.transform);
			// The fields sit at y 300, 250 and 200, top to bottom in creation order.
			field.transform.position = new Vector3(0, 300 - 50 * i, 0);
			return field.gameObject;
		}).ToArray();
		PlayMode.Frame();
		events.SetSelectedGameObject(fields[0]);

		GameObject Press(params KeyCode[] keys)
		{
			// Modifier and Tab go down in the same frame and come up in the next, so Shift is held
			// when Tab is read.
			foreach (var k in keys) Input.FeedKeyDown(k);
			PlayMode.Frame();
			foreach (var k in keys) Input.FeedKeyUp(k);
			PlayMode.Frame();
			return events.currentSelectedGameObject;
		}
		Assert.Same(fields[1], Press(KeyCode.Tab));
		Assert.True(fields[1].GetComponent<InputField>().isFocused);
		Assert.Same(fields[2], Press(KeyCode.Tab));
		Assert.Same(fields[0], Press(KeyCode.Tab));
		Assert.Same(fields[2], Press(KeyCode.LeftShift, KeyCode.Tab));
	}
}
