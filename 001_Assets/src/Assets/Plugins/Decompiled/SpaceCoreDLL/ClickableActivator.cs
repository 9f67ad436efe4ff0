/*
 * Adds a click target that raises OnClickEvent, either directly or, when Networked and connected,
 * by broadcasting a "ClickableActivatorActivate" message carrying UniqueID under key 0.
 * OnRecieveMessage raises the event only when that key matches this object's UniqueID, so each
 * activator reacts only to its own clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ClickableActivatorBaseInternal : SynchronisedObjectBaseInternal
{
	public UnityEvent OnClickEvent;

	[Header("Network Options")]
	public bool Networked;

	public bool OverrideNetworkID;

	public string Tooltip = "Click to activate";

	public string NetworkID = "";

	protected string UniqueID
	{
		get
		{
			if (Channel.HasSet)
			{
				return "NCA" + Channel.PlayerID + "_" + Channel.Channel + "_" + NetworkID;
			}
			if (OverrideNetworkID)
			{
				return "NCA" + NetworkID;
			}
			// Without a set channel or override, the ID comes from the position in tenths, floored
			// and written in hex; e.g. (1.25, 0, -0.25) gives 12, 0 and -3, so "NCAC0FFFFFFFD".
			Vector3 position = base.transform.position;
			int num = Mathf.FloorToInt(position.x * 10f);
			int num2 = Mathf.FloorToInt(position.y * 10f);
			int num3 = Mathf.FloorToInt(position.z * 10f);
			return string.Format("NCA{0:X}{1:X}{2:X}", num, num2, num3);
		}
	}

	public virtual void Awake()
	{
		SubscribeToNetworkMessages();
	}

	public void Start()
	{
		ClickableBaseInternal clickableBaseInternal = base.gameObject.AddComponent<ClickableBaseInternal>();
		clickableBaseInternal.OnClick = OnClick;
		clickableBaseInternal.Tooltip = Tooltip;
	}

	public override void OnRecieveMessage(string messagename, IDictionary<object, object> message)
	{
		if (messagename == "ClickableActivatorActivate" && (string)message[0] == UniqueID)
		{
			OnClickEvent.Invoke();
		}
	}

	public void OnClick()
	{
		if (Networked && NetworkBaseInternal.IsConnected)
		{
			SendMessageToAllClients("ClickableActivatorActivate", new Dictionary<object, object> { 
			{
				0,
				UniqueID
			} }, true, true, false);
		}
		else
		{
			OnClickEvent.Invoke();
		}
	}
}
