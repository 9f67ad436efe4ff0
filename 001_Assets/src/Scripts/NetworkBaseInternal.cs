/*
 * Holds the event codes, connection settings, room property table and per-game queue handler
 * tables that other code uses for networked play. The status properties return fixed values: not
 * connected, zero latency, zero server time, no debug peer, and the local player treated as
 * primary. Most send and receive methods share one guard that calls Application.Quit outside the
 * Unity editor and does nothing inside it. Beyond that guard, real work is limited to avatar
 * property reads through the NetClient hub, the local-avatar check against Session, and forwarding
 * voice packets to the voice core singleton.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Module for general network communication.
/// </summary>
[AddComponentMenu("")]
internal partial class NetworkBaseInternal : MonoBehaviour 
{

    /// <summary>
    /// Byte event code for game queue traffic; the queue handler tables below are keyed by game ID,
    /// not by this code.
    /// </summary>
    internal const byte GameQueueCode = 191;

    internal const byte JukeboxCode = 190;

    /// <summary>
    /// The code to send a broadcasted message with.
    /// </summary>
    internal const byte FabricBroadcast = 188;

    /// <summary>
    /// The code to perform room management tasks with.
    /// </summary>
    internal const byte RoomControlCode = 187;

    /// <summary>
    /// The code associated with voice chat events.
    /// </summary>
    internal const byte VoiceEventCode = 195;

    /// <summary>
    /// Voice code used alongside VoiceEventCode; the voice path here carries header and packet as
    /// separate byte arrays.
    /// </summary>
    internal const byte NewVoiceEventCode = 186;

    /// <summary>
    /// The event used by the native chat system.
    /// </summary>
    internal const byte ChatEventCode = 194;

    /// <summary>
    /// The script event code.
    /// </summary>
    internal const byte ScriptEventCode = 193;

    /// <summary>
    /// The Script pack code.
    /// </summary>
    internal const byte ScriptPackEventCode = 196;

    /// <summary>
    /// The code that represent an avatar appearance update.
    /// </summary>
    internal const byte RefreshAvatarCode = 192;

    /// <summary>
    /// For sending an avatar animation.
    /// </summary>
    internal const byte AvatarAnimationCode = 190;

    /// <summary>
    /// Byte event code for removing an avatar from the room.
    /// </summary>
    internal const byte AvatarKickOutCode = 189;
	
	/// <summary>
	/// Connection settings are static, so every instance and every caller sees one shared set of
	/// values.
	/// </summary>
	internal static string ServerAddress;
	
	internal static int ServerPort;
	
	internal static string ServerRoom;

    /// <summary>
    /// Static hub that avatar property reads go through; while it is null,
    /// GetExtendedAvatarProperty returns default(T) without touching it.
    /// </summary>
    protected static App.EventHub NetClient;

    /// <summary>
    /// Typed as IDictionary&lt;object, object&gt;, so keys and values of any type can be stored;
    /// one static table is shared by all users.
    /// </summary>
    internal static IDictionary<object, object> RoomProperties = new VariableHashtable();

    /// <summary>
    /// The global property listeners.
    /// </summary>
    public static readonly List<BaseScript> GlobalPropertyListeners = new List<BaseScript>();

    /// <summary>
    /// The global message listeners.
    /// </summary>
    public static readonly List<BaseScript> GlobalMessageListeners = new List<BaseScript>();

    /// <summary>
    /// The queue join success handlers.
    /// </summary>
    private static readonly Dictionary<int, Action<int[], int[], int>> QueueJoinSuccessHandlers = new Dictionary<int, Action<int[], int[], int>>();

    /// <summary>
    /// The queue join failed handlers.
    /// </summary>
    private static readonly Dictionary<int, Action<string>> QueueJoinFailedHandlers = new Dictionary<int, Action<string>>();

    /// <summary>
    /// The queue game start handlers.
    /// </summary>
    private static readonly Dictionary<int, Action> QueueGameStartHandlers = new Dictionary<int, Action>();

    /// <summary>
    /// The queue game success handlers.
    /// </summary>
    private static readonly Dictionary<int, Action> QueueGameSuccessHandlers = new Dictionary<int, Action>();

    /// <summary>
    /// The queue game failed handlers.
    /// </summary>
    private static readonly Dictionary<int, Action> QueueGameFailedHandlers = new Dictionary<int, Action>();

    /// <summary>
    /// The queue player leave handlers.
    /// </summary>
    private static readonly Dictionary<int, Action<int>> QueuePlayerLeaveHandlers = new Dictionary<int, Action<int>>();

    /// <summary>
    /// Static flag shared by all instances; it starts false.
    /// </summary>
    internal static bool HasRoomProperties = false;

    internal static App.EventHub DebugPeer
    {
        get
        {
            // Always null, so callers must handle a missing debug peer.
            return null;
        }
    }

    internal static int ServerTimeMilliseconds
    {
        get
        {
            // Fixed at 0; SynchronisedAnimatorBaseInternal uses this value as its shared clock.
            return 0;
        }
    }

    internal static int Latency
    {
        get
        {
            // Fixed at 0 milliseconds.
            return 0;
        }
    }

    internal static bool IsPrimaryPlayer
    {
        get
        {
            // Always true, so code that gates on this treats the local player as primary.
            return true;
        }
    }

    internal static int PacketsPerSecond
    {
        get
        {
            return 0;
        }
    }

    internal static bool IsConnected
    {
        get
        {
            // Always false, so any caller that checks it before sending skips the send.
            return false;
        }
    }
		
	// Use this for initialization
	internal void Start () 
    {
        // Unity runs Start once before this component's first frame, so in a built player adding
        // this component ends the application straight away.
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
	}

    /// <summary>
    /// Raises the new voice chat event.
    /// </summary>
    /// <param name="header">Header.</param>
    /// <param name="packet">Packet.</param>
    /// <param name="player">Player.</param>
    private void OnNewVoiceChat(byte[] header, byte[] packet, int player)
    {
        // Packets that arrive before the voice core exists are dropped, not queued.
        if (SpaceDFVoiceCore.Instance != null)
        {
            SpaceDFVoiceCore.Instance.Process(header, packet, player);
        }
    }

    internal static void SendNewVoicePacket(byte[] headers, byte[] packet, int playerID)
    {
        if (NetClient != null)
        {
            if (IsConnected)
            {
                bool reliable = false;

                bool encrypted = true;
            }
        }
    }
	
	internal static void ReConnect()
	{
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
	}

    internal static T GetExtendedAvatarProperty<T>(uint avatarId, byte accessor)
    {

        // Without a hub the caller gets default(T): null for reference types, 0 for numbers, false
        // for bool.
        if (NetClient == null)
        {
            return default(T);
        }

        // Returns whatever the hub holds under this accessor byte for the given avatar.
        return NetClient.GetAvatarProperty<T>(avatarId, accessor);
    }

    internal static void SetExtendedAvatarProperty<T>(uint avatarId, byte accessor, T value)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }

	internal static bool IsPlayer(uint other)
    {
		// For example, with Session.AvatarID 42, IsPlayer(42) is true and IsPlayer(7) is false.
		return Session.AvatarID == other;
	}

    internal static AvatarUpdate GetAvatarUpdateForJoin()
    {
        // Application.Quit returns to its caller, so this method still hands back the new,
        // default-filled update in either case.
        AvatarUpdate t = new AvatarUpdate();

        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }

        return t;
    }

	
	
	internal static void ForceRefreshGameProperties()
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}

	internal static void InitialiseVoiceChat()
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}
	
    internal static void SendFabricMessage(bool global, uint targetID, string message)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }

    internal static void SendAvatarUpdate(AvatarUpdate update)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }

	internal static void SendAvatarRefresh(uint id)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }

    internal static void SendAvatarAnimation(uint id, String name)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }
	
	/// <summary>
	/// Group 0 is used when the caller passes no group.
	/// </summary>
	internal static void SendChatMessage(string message, byte group = 0)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}

	internal static void SetRoomProperty(IDictionary<object, object> properties)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}
	
	private void OnPropertiesUpdate(IDictionary<object, object> properties)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}
	
	/// <summary>
	/// The string-named and byte-named overloads share the same defaults: reliable, excluding the
	/// sender, and not added to the agent cache.
	/// </summary>
	internal static void SendScriptMessage(String messagename, IDictionary<object, object> message, bool reliable = true, bool includeMyself = false, bool addToAgentCache = false)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}
	
    internal static void SendScriptMessage(byte messagename, IDictionary<object, object> message, bool reliable = true, bool includeMyself = false, bool addToAgentCache = false)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }

    internal static void RemoveScriptMessageFromRoomCacheString(IDictionary<object, object> message)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }

    internal static void RemoveScriptMessageFromRoomCacheByte(IDictionary<object, object> message)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }

    /// <summary>
    /// Receive side of the byte-named script message, paired with the string-named handler below.
    /// </summary>
    private void OnScriptMessage(byte messagename, IDictionary<object, object> message)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }

    }
	
	private void OnScriptMessage(string messagename, IDictionary<object, object> message)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}
	
	private void OnAvatarRefresh(uint avatarID)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}

	private void OnAvatarAnimation(uint avatarId, String strAniName)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
	}
	
	private void OnAvatarUpdate(AvatarUpdate avatarUpdate)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
    }
    /// <summary>
    /// Facial updates arrive as a VariableHashtable rather than an AvatarUpdate.
    /// </summary>
    private void OnAvatarFacialUpdate(VariableHashtable facialUpdate)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }

    private void OnAvatarExit(uint i)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
    }
	
	private void OnAvatarJoin(AvatarUpdate avatarUpdate) {

	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
    }
	
    /// <summary>
    /// Returns true on every path, whichever side of the editor check runs.
    /// </summary>
    internal static bool AttachQueueHandlers(int gameId, Action<int[], int[], int> onJoinSuccess, Action<string> onJoinFailed, Action onGameStart, Action onGameSuccess, Action onGameFail, Action<int> onPlayerLeave)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }

        return true;
    }

    internal static bool DetachQueueHandlers(int gameId)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }

        return true;
    }
	
    /// <summary>
    /// This overload takes no explicit player list; the overload below adds playerIds, and both
    /// default equalGenders to false.
    /// </summary>
    internal static void SendQueueRequest(int gameId, int desiredPlayers, bool equalGenders = false)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }
	
    internal static void SendQueueRequest(int gameId, int desiredPlayers, int[] playerIds, bool equalGenders = false)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }
	
    /// <summary>
    /// notifyPlayerArray names the players to tell that the game finished successfully;
    /// SendQueueGameExit takes the same shape for an exit.
    /// </summary>
    internal static void SendQueueGameSuccess(int gameId, int[] notifyPlayerArray)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }
	
    internal static void SendQueueGameExit(int gameId, int[] notifyPlayerArray)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }

    /// <summary>
    /// Takes both the avatar ID and the user name of the avatar to remove.
    /// </summary>
    internal static void SendKickoutAvatarMsg(uint kickAvatarId, String kickUserName)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }
	
    private void OnAvatarKickoutResponse(IDictionary<object, object> table)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }
	
	private void AvatarKickout(uint avatarId)
	{
	    if (!UnityEngine.Application.isEditor)
	    {
	        UnityEngine.Application.Quit();
	    }
    }

    internal static void SendJukeboxPlaylist(String playlistData)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }

    /// <summary>
    /// playHistoryId selects the played entry the vote applies to.
    /// </summary>
    internal static void SendJukeboxVote(int playHistoryId, int vote)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }

    /// <summary>
    /// Takes no arguments; the guard is its whole body.
    /// </summary>
    internal static void UpdateRoomControlInfo()
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.Quit();
        }
    }
}
