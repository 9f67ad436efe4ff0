/*
 * Keeps a rigidbody in step across the network over one message channel. The owner of the channel,
 * or any copy while offline, checks on each physics step whether position, rotation, velocity or
 * angular velocity has drifted past a threshold from the last snapshot, or whether a second has
 * passed, and then stores and sends a new quantized snapshot. Copies owned elsewhere take
 * snapshots for their channel from OnRecieveMessage into the _updated fields, and FixedUpdate
 * writes the latest one onto the rigidbody. The _updated fields serve both roles: the last
 * snapshot sent on the owner and the last one received elsewhere. Channel must be set before Start
 * runs, or the object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using App;

[AddComponentMenu("")]
public class SynchronisedMovementEfficientBaseInternal : SynchronisedObjectBaseInternal
{

    /// <summary>
    /// The last state sent when this copy owns the channel, or the last state received when it does
    /// not; all four start at zero.
    /// </summary>
    private Vector3 _updatedPosition;
    private Quaternion _updatedRotation;
    private Vector3 _updatedVelocity;
    private Vector3 _updatedAngularVelocity;
    /// <summary>
    /// Set when a snapshot for this channel arrives and cleared once FixedUpdate applies it, so
    /// each received snapshot is written to the rigidbody only once.
    /// </summary>
    private bool _haveUpdate;

    /// <summary>
    /// Keys of SpawnParameters whose values are added to every sync message; null adds none.
    /// </summary>
    protected int[] SendWithSyncKeys;
    /// <summary>
    /// Time.time of the last snapshot; because it starts at 0, a send is forced once a second of
    /// game time has passed, even if nothing moved.
    /// </summary>
    protected float LastSyncTime;


    public virtual void Awake()
    {
        SubscribeToNetworkMessages();
    }

    public void Start()
    {

        if (GetComponent<Rigidbody>() == null)
        {
            Debug.LogError(name + " needs a rigidbody attached to work with SynchronisedMovement");
        }

        if (!Channel.HasSet)
        {
            Debug.LogWarning("Initialising Synchronised Movement Object - but Channel has not been set");
            // Without a channel, snapshots can be neither sent nor matched, so the whole object is
            // removed.
            Destroy(gameObject);
        }
    }

    public override void OnRecieveMessage(byte messagecode, IDictionary<object, object> message)
    {

        if (messagecode == ProtocolConstants.SyncMessageCode)
        {
            MessageChannel c = (MessageChannel)(byte[])message[(int)0];
            // Snapshots on channels this peer owns are skipped, because this peer produces them.
            if (!c.Mine)
            {

                if (!Channel.HasSet)
                {
                    Debug.LogWarning("Received update, but unable to compare against own channel - have not yet had it set.");
                }

                // The comparison still runs after the warning above.
                if (c == Channel)
                {
                    _haveUpdate = true;
                    
                    // Key 1 holds twelve shorts in triples: position at 0, rotation Euler angles
                    // at 3, velocity at 6 and angular velocity at 9. rs starts at -3, so each += 3
                    // yields 0, 3, 6 and 9. The ranges 400, 360 and 200 must match the ones passed
                    // to Quantize in FixedUpdate.
                    short[] bshort = (short[])message[(int)1];
                    short[] sshort = new short[3];
                    int rs = -3;
                    System.Array.Copy(bshort, rs += 3, sshort, 0, 3);
                    _updatedPosition = Vector3Utils.ArrayToVector(Quantizer.Dequantize(sshort, 400.0f));
                    System.Array.Copy(bshort, rs += 3, sshort, 0, 3);
                    _updatedRotation = Quaternion.Euler(Vector3Utils.ArrayToVector(Quantizer.Dequantize(sshort, 360.0f)));
                    System.Array.Copy(bshort, rs += 3, sshort, 0, 3);
                    _updatedVelocity = Vector3Utils.ArrayToVector(Quantizer.Dequantize(sshort, 200.0f));
                    System.Array.Copy(bshort, rs += 3, sshort, 0, 3);
                    _updatedAngularVelocity = Vector3Utils.ArrayToVector(Quantizer.Dequantize(sshort, 200.0f));
                }
            }
        }
        // Every message, handled or not, is passed on to the base class.
        base.OnRecieveMessage(messagecode, message);
    }

    public void FixedUpdate()
    {

        Rigidbody r = GetComponent<Rigidbody>();

        if (Channel.Mine || !NetworkBaseInternal.IsConnected)
        {
            bool needsUpdate = false;

            // The thresholds are squared distances: 0.5 means the position has moved about 0.71
            // units since the last snapshot, and 0.25 means a velocity change of 0.5.
            if (Vector3Utils.SqrDistance(r.position, _updatedPosition) > 0.5f)
            {
                needsUpdate = true;
            }

            if (Vector3Utils.SqrDistance(r.rotation.eulerAngles, _updatedRotation.eulerAngles) > 3.0f)
            {
                needsUpdate = true;
            }

            if (Vector3Utils.SqrDistance(r.velocity, _updatedVelocity) > 0.25f)
            {
                needsUpdate = true;
            }

            if (Vector3Utils.SqrDistance(r.angularVelocity, _updatedAngularVelocity) > 0.25f)
            {
                needsUpdate = true;
            }

            // A heartbeat: without any change, a snapshot still goes out at least once a second.
            if (Time.time - LastSyncTime > 1.0f)
            {
                needsUpdate = true;
            }

            if (needsUpdate)
            {
                LastSyncTime = Time.time;
                // The snapshot is kept even when offline, where nothing is sent, so the next
                // comparisons measure against the current state.
                _updatedPosition = r.position;
                _updatedRotation = r.rotation;
                _updatedVelocity = r.velocity;
                _updatedAngularVelocity = r.angularVelocity;
                

                VariableHashtable props = new VariableHashtable();
                props[(int)0] = (byte[])Channel;

                short[] message = new short[4 * 3];

                int rs = -3;
                Quantizer.Quantize(Vector3Utils.ToFloatArray(_updatedPosition), 400.0f).CopyTo(message, rs += 3);
                Quantizer.Quantize(Vector3Utils.ToFloatArray(_updatedRotation.eulerAngles), 360.0f).CopyTo(message, rs += 3);
                Quantizer.Quantize(Vector3Utils.ToFloatArray(_updatedVelocity), 200.0f).CopyTo(message, rs += 3);
                Quantizer.Quantize(Vector3Utils.ToFloatArray(_updatedAngularVelocity), 200.0f).CopyTo(message, rs += 3);
                props[(int)1] = message;
                
                // Each listed key is read from SpawnParameters and copied under the same key into
                // the message.
                if (SendWithSyncKeys != null)
                {
                    foreach (int key in SendWithSyncKeys)
                    {
                        object o = SpawnParameters[key];
                        props[key] = o;
                    }
                }

                if (NetworkBaseInternal.IsConnected)
                {
                    SendMessageToAllClients(ProtocolConstants.SyncMessageCode, props, false, false, false);
                }
            }
        }
        else
        {
            // Remote copy: the rigidbody is written only when a new snapshot has arrived, and
            // between snapshots it keeps the velocities it was given.
            if (_haveUpdate)
            {
                _haveUpdate = false;
                r.position = _updatedPosition;
                r.rotation = _updatedRotation;
                r.velocity = _updatedVelocity;
                r.angularVelocity = _updatedAngularVelocity;
            }
        }

    }
}
