/*
 * Bridges chat between the game and an XMPP client running in the hosting web page. Outgoing
 * login, direct message, room message, join and leave requests go to named page functions through
 * Application.ExternalCall. Incoming messages arrive as JSON strings, are decoded into
 * FabricEncodedJson, have their addresses trimmed to bare names and are handed to
 * App.FabricMessenger. One persistent instance is published through the static Instance field, and
 * OnLogin registers which chat rooms to show once a login is reported.
 */
using System;
using System.Linq;
using UnityEngine;


public class FabricReciever : MonoBehaviour {
	
	public static FabricReciever Instance;
	
	public void Awake(){
		Instance = this;
		DontDestroyOnLoad(this.gameObject);
		// DontDestroyOnLoad keeps this same receiver alive across scene changes, and the fixed
		// name makes the object findable by name whatever its prefab was called.
		this.gameObject.name = "INTERNAL_XMPP";
	}

    public void SendLogin(string username, string password)
    {
        Debug.Log("Starting XMPP Login via Browser");
        Application.ExternalCall("xmpp_login", username, password);
    }

    public void SendMessage(string targetjid, string message, string submessage, string subdatatype)
    {
        Application.ExternalCall("xmpp_message", targetjid, message, submessage, subdatatype);
    }

    public void SendRoomMessage(string targetjid, string message, string submessage, string subdatatype)
    {
        Application.ExternalCall("xmpp_room_message", targetjid,
            message, submessage, subdatatype);
    }

    //Recieve Incomming Message
    public void OnRecieveMessageCompound(string messagedata)
    {

        FabricEncodedJson messageobject = JsonUtility.FromJson<FabricEncodedJson>(messagedata);
        // TimeString is read before forwarding, so the log shows the timestamp exactly as it was
        // decoded from the JSON.
        Debug.Log("OnRecieveMessageCompound: " + messagedata+" time="+messageobject.TimeString);
        OnRecieveMessage(messageobject.Target,
            messageobject.Nick,
            messageobject.Message,
            messageobject.SubData,
            messageobject.SubDataType,
            messageobject.TimeString);
    }

    public void OnRecieveMessage(string jid, string nick, string message, string subdata, string subtype, string timeString)
    {
        if (jid.Contains("@"))
        {
            jid = jid.Split('@')[0];
        }
        App.FabricMessenger.ReceiveChat(jid, nick, message, subdata, subtype, timeString);
    }

    public void OnRecieveGroupMessageCompound(string messagedata)
    {

        FabricEncodedJson messageobject = JsonUtility.FromJson<FabricEncodedJson>(messagedata);
        // The group path forwards only target, nick, message and time; SubData and SubDataType are
        // dropped here.
        OnRecieveGroupMessage(messageobject.Target,
            messageobject.Nick,
            messageobject.Message, 
            messageobject.TimeString);
    }

    public void OnRecieveGroupMessage(string channel, string sender, string message, string timeString)
    {
        if (channel.Contains("@"))
        {
            channel = channel.Split('@')[0];
        }

        if (sender.Contains("/"))
        {
            sender = sender.Split('/')[1];
        }

        App.FabricMessenger.ReceiveGroupChat(channel, sender, message, timeString);
    }

    //Recieve Login Notification
    public void OnLogin()
    {
        // Grids with ID 200 or above get a single room named after the grid ID, and the return
        // skips the three shared rooms.
        if (App.PlatformChecks.IsPremiumGrid())
        {
            App.FabricMessenger.AddChatChannel(ChannelType.Chatroom, Session.Grid.ID.ToString(), "Grid Chat");
            return;
        }

        App.FabricMessenger.AddChatChannel(ChannelType.Chatroom, "0", "Global");
        App.FabricMessenger.AddChatChannel(ChannelType.Chatroom, "1", "Developer");
        App.FabricMessenger.AddChatChannel(ChannelType.Chatroom, "2", "New User");
    }




    //Request to join a XMPP chat
    public void SendJoinChat(string room)
    {
        // The session user name is passed along as this user's nickname in the room.
        Application.ExternalCall("xmpp_join_muc", room, Session.UserName);
    }

    public void SendLeaveChat(string room)
    {
        Application.ExternalCall("xmpp_leave_muc", room, Session.UserName);
    }

    public void OnStatusChange(string newStatus)
    {
    }
	
}
