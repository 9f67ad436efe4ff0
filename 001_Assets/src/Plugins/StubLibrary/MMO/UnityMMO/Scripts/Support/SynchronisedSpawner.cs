/*
 * Spawns copies of one prefab on every peer and ties each copy to a message channel. Initialise
 * sets the prefab and a nonzero id. Instantiate spawns a copy locally and, when connected and the
 * channel is owned here, broadcasts a SynchronisedSpawn message carrying position, rotation,
 * channel and id. Peers whose spawner has the same id spawn the same prefab from that message.
 * Both paths set Channel and SpawnParameters on every SynchronisedObjectBaseInternal of the new
 * object, which those components need before their Start runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using App;

[AddComponentMenu("")]
public class SynchronisedSpawnerBaseInternal : BaseScript
{
    public Action<GameObject> OnSpawn;
    
    private GameObject _spawnTarget;
    /// <summary>
    /// Links spawn messages to this spawner; 0 means Initialise has not run, so ids must be
    /// nonzero.
    /// </summary>
    private int _id;

    public void Awake()
    {
                SubscribeToNetworkMessages();
    }

    public void Initialise(GameObject spawnObject, int id)
    {
        
        if (spawnObject.GetComponent<BaseScript>() == null)
        {
            Debug.LogWarning("Initialised synchronised spawner, on object without base script.");
        }
        
        _spawnTarget = spawnObject;
        _id = id;
    }

    public GameObject Instantiate(Vector3 position, Quaternion rotation, IDictionary<object, object> optionalParameters = null, MessageChannel? channel = null)
    {

        if (_id == 0)
        {
            Debug.LogWarning("Unable to instantiate synchronised spawner - have not yet been initialised.");
            return null;
        }

        MessageChannel c;
        
        // When no channel is given, a free one is taken from GetFreeMessageChannel.
        if (channel == null)
        {
            c = GetFreeMessageChannel();
        }
        else
        {
            c = (MessageChannel)channel;
        }
        
        GameObject tr;
        if (NetworkBaseInternal.IsConnected)
        {

            // Keys 0 to 3 hold position, rotation as four quaternion floats, channel bytes and
            // spawner id; optional parameters are copied in after them under their own keys.
            VariableHashtable data = new VariableHashtable() {
				{ 0, Vector3Utils.ToFloatArray(position) },
				{ 1, Vector3Utils.ToFloatArray(rotation) },
				{ 2, (byte[])c },
				{ 3, (int)_id }
			};
            if (optionalParameters != null)
            {
                foreach (object o in optionalParameters.Keys)
                {
                    data[o] = optionalParameters[o];
                }
            }
            // A channel owned by another peer is spawned here without sending a message.
            if (c.Mine)
            {
				SendMessageToAllClients("SynchronisedSpawn", data, true, false, false);
			} else {
				Debug.Log("Not sending spawn message about " + c + " as it is not mine.");
			}
        }

        // The local spawn happens whether or not the peer is connected.
        tr = ObjectSpawner.FillArray(_spawnTarget, position, rotation);

        // OnSpawn runs before the null check, so handlers can receive null.
        if (OnSpawn != null)
        {
            OnSpawn(tr);
        }
        
        if (tr != null)
        {
            tr.name = _spawnTarget.name;
            WorldManager.TrackPlayerObject(c.PlayerID, tr);
            foreach (SynchronisedObjectBaseInternal p in tr.GetComponents<SynchronisedObjectBaseInternal>())
            {
                p.Channel = c;
                // Locally, SpawnParameters holds only the optional parameters and may be null; on
                // receiving peers it is the whole spawn message, keys 0 to 3 included.
                p.SpawnParameters = optionalParameters;
            }
        }
        return tr;
    }

    public override void OnRecieveMessage(string messagename, IDictionary<object, object> message)
    {
        if (messagename == "SynchronisedSpawn")
        {
            if (_id == (int)message[(int)3])
            {
                // The sender already spawned its own copy in Instantiate, so spawns on channels
                // owned here are skipped.
                if (!((MessageChannel)(byte[])message[(int)2]).Mine)
                {
                    GameObject g = ObjectSpawner.FillArray(_spawnTarget, Vector3Utils.ArrayToVector((float[])message[(int)0]), Vector3Utils.ArrayToQuaternion((float[])message[(int)1]));
                    if (OnSpawn != null)
                    {
                        OnSpawn(g);
                    }
                    if (g != null)
                    {
                        GameObject o = g;
                        if (o != null)
                        {
                            SynchronisedObjectBaseInternal[] maybeSynced = o.GetComponents<SynchronisedObjectBaseInternal>();
                            foreach (SynchronisedObjectBaseInternal p in maybeSynced)
                            {
                                p.Channel = (MessageChannel)(byte[])message[(int)2];
                                p.SpawnParameters = message;
                            }
                        }
                    }
                }
                // A matching id ends handling here, and the base class never sees the message.
                return;
            }
        }
        base.OnRecieveMessage(messagename, message);
    }
}
