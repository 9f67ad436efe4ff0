/*
 * Spawns networked objects from asset URLs. Instantiate packs the URL, owner ID, position,
 * rotation, a free channel and start parameters into a keyed table. It then handles the table
 * locally when offline or when allowPlayerSearch is set, and otherwise sends it to all clients.
 * OnRecieveMessage unpacks the table, drops repeated channels, loads the asset, and passes
 * channel, owner and parameters to the scripts on the new object.
 */
using System.Collections.Generic;
using App;
using UnityEngine;

[AddComponentMenu("")]
public class NetworkedObjectManagerBaseInternal : BaseScript
{
    /// <summary>
    /// Set in Start or created by Instantiate; the static methods go through it.
    /// </summary>
    static NetworkedObjectManagerBaseInternal _instance;

    /// <summary>
    /// Channels already spawned; a spawn request for a channel in this list is ignored.
    /// </summary>
    private readonly List<MessageChannel> _knownChannels = new List<MessageChannel>();

    public virtual void Awake()
    {
        // Subscribes in Awake, before Start sets the instance, so messages can arrive as soon as
        // the component exists.
        SubscribeToNetworkMessages();
    }

    public void Start()
    {
        _instance = this;
    }

    public static void Instantiate(string url, uint avatarID, Position location, IDictionary<object, object> startParameters = null, bool persist = false)
    {
        // A manager is created on demand only when allowPlayerSearch is set.
        if (_instance == null)
        {
            if (WorldManager.allowPlayerSearch)
            {
                _instance = (new GameObject("Networked Object Manager")).AddComponent<NetworkedObjectManagerBaseInternal>();
            }
        }

        // Keys 0 to 5 must match the casts in OnRecieveMessage: the ID and channel go as int, and
        // position and rotation go as strings.
        var response = new VariableHashtable
        {
            { 0, url },
            { 1, (int)avatarID },

            { 2, location.Vector.ToString() },
            { 3, location.Rotation.ToString() },
            { 4, (int)_instance.GetFreeMessageChannel().Channel },
            { 5, startParameters }
        };

        // Offline or with allowPlayerSearch, the spawn is handled locally and nothing is sent over
        // the network.
        if (WorldManager.allowPlayerSearch || !NetworkBaseInternal.IsConnected)
        {
            _instance.OnRecieveMessage((byte)MessageCode.SpawnNetworkedObject, response);
        }
        else
        {
            _instance.SendMessageToAllClients((byte) MessageCode.SpawnNetworkedObject, response, true, true, persist);
        }
    }

    public override void OnRecieveMessage(byte messagecode, IDictionary<object, object> message)
    {
        if (messagecode == (byte)MessageCode.SpawnNetworkedObject)
        {
            var url = (string)message[0];
            // Unboxed as int first, because Instantiate stored the ID as int.
            var avatarID = (uint)(int)message[1];

            Vector3 vector = Vector3Utils.StringToVector((string)message[2]);
            Quaternion rotation = Vector3Utils.StringToQuaternion((string)message[3]);
            var channel = (int)message[4];
            var channelobj = new MessageChannel {Channel = (uint) channel, PlayerID = avatarID, HasSet = true};

            var startParameters = (IDictionary<object, object>)message[5];

            // A SpawnLimit of 0 blocks the spawn with a hint; when the key is absent, the limit
            // counts as -1 and the spawn goes ahead.
            var itemSpawnLimit = message.ContainsKey("SpawnLimit") ? (int) message["SpawnLimit"] : -1;
            if (itemSpawnLimit == 0)
            {
                HintManager.Show("Spawn Item", "It is not allowed to spawn items here.", Constants.NoticeType.Info);
                return;
            }

            Debug.Log("Got request to instantiate a networked object; " + avatarID + " / " + url);
            if (!_knownChannels.Contains(channelobj))
            {
                _knownChannels.Add(channelobj);
                AssetLoader.InstantiateGameObject<GameObject>(url, obj =>
                    {
                        NetworkedObject script = obj.GetComponent<NetworkedObject>();
                        // SP2Script is preferred; SPScript is the fallback entry script.
                        MonoBehaviour entryScript = obj.gameObject.GetComponent<SP2Script>() ?? (MonoBehaviour)obj.GetComponent<SPScript>();

                        Position position = new Position {Vector = vector, Rotation = rotation};
                        script.AssignDetails(position, rotation, avatarID, channelobj);
                        foreach (SynchronisedObjectBaseInternal synchronised in obj.GetComponents<SynchronisedObjectBaseInternal>())
                        {
                            synchronised.Channel = channelobj;
                            synchronised.SpawnParameters = startParameters;
                        }

                        // The identifier is the path segment after "/asset-". Example:
                        // "base/asset-42/item.bundle" is cut at the next slash to "base/asset-42",
                        // giving ItemIdentifier "42". Without a later slash, the rest of the path
                        // is used.
                        string assetPath = Global.FixAssetLink(url);
                        int assetPos = assetPath.IndexOf("/asset-");
                        if (assetPos != -1)
                        {
                            var slashPos = assetPath.IndexOf("/", assetPos + 1);
                            if (slashPos != -1)
                            {
                                assetPath = assetPath.Substring(0, slashPos);
                                assetPos = assetPath.IndexOf("/asset-");
                            }
                        }

                        if (assetPos != -1)
                        {
                            script.ItemIdentifier = assetPath.Substring(assetPos + "/asset-".Length);
                        }

                        // SP2Script gets its parameters through Load; SPScript is started and then
                        // given the parameters.
                        if (entryScript as SP2Script != null)
                        {
                            ((SP2Script)entryScript).Load(startParameters);
                        }
                        else if (entryScript as SPScript != null) {
                            ((SPScript)entryScript).Start();
                            ((SPScript) entryScript).SetStartParameters(startParameters);
                        }
                    }, 0, null);
            }
            else
            {
                Debug.Log("Ignoring request - duplicate; " + channelobj);
            }

            return;
        }

        // Message codes other than SpawnNetworkedObject go to the base handler.
        base.OnRecieveMessage(messagecode, message);
    }
}
