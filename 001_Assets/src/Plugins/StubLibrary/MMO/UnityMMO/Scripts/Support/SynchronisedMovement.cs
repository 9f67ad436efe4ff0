/*
 * Keeps a rigidbody's physics state in step across the network over the object's message channel.
 * On the owning side, or while not connected, FixedUpdate compares the rigidbody against the last
 * sent snapshot. When any value drifts past its threshold, or a second has passed, it stores a new
 * snapshot and sends it to all clients. On other sides, OnRecieveMessage stores a snapshot whose
 * channel matches and is not owned here, and the next FixedUpdate writes it onto the rigidbody
 * once. The snapshot fields serve both paths: they hold the last sent state for the owner and the
 * last received state otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("")]
public class SynchronisedMovementBaseInternal : SynchronisedObjectBaseInternal {

	private Vector3 _updatedPosition;
	private Quaternion _updatedRotation;
	private Vector3 _updatedVelocity;
	private Vector3 _updatedAngularVelocity;
	private Vector3 _updatedTensor;
	private Quaternion _updatedRotationTensor;
	private bool _haveUpdate;

	protected int[] SendWithSyncKeys;
	protected float LastSyncTime;


	/// <summary>
	/// Subscribes to network messages as soon as the component wakes, before Start checks the
	/// channel.
	/// </summary>
	public void Awake() {
		SubscribeToNetworkMessages();
	}

	public void Start() {

		if (GetComponent<Rigidbody>() == null) {
			Debug.LogError(name + " needs a rigidbody attached to work with SynchronisedMovement");
		}

		// An object whose channel has not been set is destroyed here rather than synchronised.
		if (!Channel.HasSet) {
			Debug.LogWarning("Initialising Synchronised Movement Object - but Channel has not been set");
			Destroy(gameObject);
		}
	}

    public override void OnRecieveMessage(string messagename, IDictionary<object, object> message) {

		if (messagename == "SynchronisedMovementUpdate") {
			// Slot 0 holds the sender's channel bytes, cast back to a MessageChannel, and updates
			// on an owned channel are ignored.
			MessageChannel c = (MessageChannel)(byte[])message[(int)0];
			if (!c.Mine) {

				if (!Channel.HasSet) {
					Debug.LogWarning("Received update, but unable to compare against own channel - have not yet had it set.");
				}

				// Only an update for this object's channel is stored; slots 1 to 6 follow the
				// layout that FixedUpdate sends.
				if (c == Channel) {
					_haveUpdate = true;
					_updatedPosition = Vector3Utils.ArrayToVector((float[])message[(int)1]);
					_updatedRotation = Vector3Utils.ArrayToQuaternion((float[])message[(int)2]);
					_updatedVelocity = Vector3Utils.ArrayToVector((float[])message[(int)3]);
					_updatedAngularVelocity = Vector3Utils.ArrayToVector((float[])message[(int)4]);
					_updatedTensor = Vector3Utils.ArrayToVector((float[])message[(int)5]);
					_updatedRotationTensor = Vector3Utils.ArrayToQuaternion((float[])message[(int)6]);
				}
			}
		}
        // Every message, handled or not, is passed on to the base class.
        base.OnRecieveMessage(messagename, message);
    }

	public void FixedUpdate () {

		Rigidbody r = GetComponent<Rigidbody>();

		// Owners, and every object while disconnected, drive the snapshot from their own
		// rigidbody.
		if (Channel.Mine || !NetworkBaseInternal.IsConnected) {
			bool needsUpdate=false;

			// Thresholds compare squared distances, so 0.5 here means about 0.71 units of drift,
			// and 3.0 on Euler angles means about 1.73 degrees.
			if (Vector3Utils.SqrDistance(r.position, _updatedPosition) > 0.5f) {
				needsUpdate = true;
			}

			if (Vector3Utils.SqrDistance(r.rotation.eulerAngles, _updatedRotation.eulerAngles) > 3.0f) {
				needsUpdate = true;
			}

			if (Vector3Utils.SqrDistance(r.velocity, _updatedVelocity) > 0.25f) {
				needsUpdate = true;
			}

			if (Vector3Utils.SqrDistance(r.angularVelocity, _updatedAngularVelocity) > 0.25f) {
				needsUpdate = true;
			}
			
			if (Vector3Utils.SqrDistance(r.inertiaTensor, _updatedTensor) > 0.25f) {
				needsUpdate = true;
			}
			
			if (Vector3Utils.SqrDistance(r.inertiaTensorRotation.eulerAngles, _updatedRotationTensor.eulerAngles) > 3.0f) {
				needsUpdate = true;
			}

            // A send is forced at least once a second even without drift; for example, a last sync
            // at 10.0 s forces one after 11.0 s.
            if (Time.time - LastSyncTime > 1.0f)
            {
                needsUpdate = true;
            }

			if (needsUpdate) {
                LastSyncTime = Time.time;
				// The new snapshot becomes the baseline for later drift checks.
				_updatedPosition = r.position;
				_updatedRotation = r.rotation;
				_updatedVelocity = r.velocity;
				_updatedAngularVelocity = r.angularVelocity;
				_updatedTensor = r.inertiaTensor;
				_updatedRotationTensor = r.inertiaTensorRotation;

				VariableHashtable props = new VariableHashtable();
				props[(int)0] = (byte[])Channel;
				props[(int)1] = Vector3Utils.ToFloatArray(_updatedPosition);
				props[(int)2] = Vector3Utils.ToFloatArray(_updatedRotation);
				props[(int)3] = Vector3Utils.ToFloatArray(_updatedVelocity);
				props[(int)4] = Vector3Utils.ToFloatArray(_updatedAngularVelocity);
				props[(int)5] = Vector3Utils.ToFloatArray(_updatedTensor);
				props[(int)6] = Vector3Utils.ToFloatArray(_updatedRotationTensor);
				// Slot 7 carries the object's name.
				props[(int)7] = name;

				// Chosen spawn parameters are sent along under their own keys.
				if (SendWithSyncKeys != null) {
					foreach (int key in SendWithSyncKeys) {
						object o = SpawnParameters[key];
						props[key] = o;
					}
				}

				// While disconnected, the snapshot still updates but nothing is sent.
				if (NetworkBaseInternal.IsConnected) {
					SendMessageToAllClients("SynchronisedMovementUpdate", props, false, false, false);
				}
			}
		}
        else
        {
			// Each received snapshot is applied once; clearing the flag leaves the rigidbody to
			// its own physics until another arrives.
			if (_haveUpdate) {
				_haveUpdate = false;
				r.position = _updatedPosition;
				r.rotation = _updatedRotation;
				r.velocity = _updatedVelocity;
				r.angularVelocity = _updatedAngularVelocity;
				r.inertiaTensor = _updatedTensor;
				r.inertiaTensorRotation = _updatedRotationTensor;
			}
		}

	}
}
