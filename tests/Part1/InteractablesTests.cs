using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;

// In-world interactables as a region's objects carry them: the click system calls InvokeClick on the clicked object's clickable.
[Collection("PlayMode")]
public class InteractablesTests
{
	[Fact]
	public void ClickableActivatorMakesTheObjectClickableAndFiresItsEventOnClick()
	{
		PlayMode.Reset();
		var go = new GameObject("Lever");
		// Inactive until the click event is set, so the activator starts with it.
		go.SetActive(false);
		var act = go.AddComponent<ClickableActivatorBaseInternal>();
		int fired = 0;
		act.OnClickEvent = new UnityEvent();
		act.OnClickEvent.AddListener(() => fired++);
		go.SetActive(true);
		PlayMode.Run(2);
		// The activator adds the clickable and a collider itself.
		var click = go.GetComponent<ClickableBaseInternal>();
		// The activator moves the object to layer 11.
		Assert.Equal(11, go.layer);
		Assert.NotNull(go.GetComponent<Collider>());
		click.InvokeClick();
		Assert.Equal(1, fired);
		// The clickable's gate refuses the click, so the count stays at 1.
		click.CanBeClickedNow = () => false;
		click.InvokeClick();
		Assert.Equal(1, fired);
	}

	// Offline (the editor's play mode, no region server) the state is kept in the room properties and the events fire once per change.
	[Fact]
	public void PropertyActivatorFiresOncePerChangeAndKeepsTheRoomProperty()
	{
		PlayMode.Reset();
		var go = new GameObject("Door");
		go.SetActive(false);
		var p = go.AddComponent<PropertyActivatorBaseInternal>();
		var log = new System.Collections.Generic.List<string>();
		p.PropertyName = "door";
		p.OnActivate = new UnityEvent();
		p.OnDeactivate = new UnityEvent();
		p.OnActivate.AddListener(() => log.Add("on"));
		p.OnDeactivate.AddListener(() => log.Add("off"));
		go.SetActive(true);
		PlayMode.Run(2);
		p.Activate();
		// A second Activate while already on fires nothing.
		p.Activate();
		PlayMode.Run(2);
		// The room property key is "propaactivator_" followed by PropertyName.
		Assert.Equal(true, NetworkBaseInternal.RoomProperties["propaactivator_door"]);
		// Toggle from on turns it off, firing OnDeactivate once.
		p.Toggle();
		PlayMode.Run(2);
		Assert.Equal(new[] { "on", "off" }, log);
		Assert.Equal(false, NetworkBaseInternal.RoomProperties["propaactivator_door"]);
	}
}
