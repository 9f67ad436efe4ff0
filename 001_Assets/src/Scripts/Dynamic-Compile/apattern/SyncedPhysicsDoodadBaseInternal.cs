/*
 * Keeps a rigidbody in step across clients through one global property, "Sync_" plus UniqueName.
 * When the local avatar is near and the body has drifted from its last synced state, FixedUpdate
 * packs that state into twelve shorts and publishes it, at most once per second. Incoming updates
 * are decoded in OnGlobalPropertyUpdate, and the next FixedUpdate applies them to the rigidbody.
 * The _updated fields serve as both the pending state to apply and the baseline that drift is
 * measured against.
 */
using System;
using ValviVik.Teldevik;
using UnityEngine;

#region Using Directives


#endregion

[AddComponentMenu("")]
public class SyncedPhysicsDoodadBaseInternal : BaseScript
{
	public string UniqueName;

	/// <summary>
	/// Time of the last publish; sends are suppressed until more than one second has passed since
	/// this.
	/// </summary>
	protected float LastSyncTime;
	private Vector3 _updatedPosition;
	private Quaternion _updatedRotation;
	private Vector3 _updatedVelocity;
	private Vector3 _updatedAngularVelocity;

	/// <summary>
	/// Set by OnGlobalPropertyUpdate and cleared by FixedUpdate, which applies the decoded state
	/// exactly once.
	/// </summary>
	private bool _haveUpdate;
	
	public void Start()
	{
		LastSyncTime = Time.time;
		// Seeding the baseline from the current body means nothing is sent until it actually
		// moves.
		Rigidbody rb = GetComponent<Rigidbody>();
		_updatedPosition = rb.position;
		_updatedRotation = rb.rotation;
		_updatedVelocity = rb.velocity;
		_updatedAngularVelocity = rb.angularVelocity;
		
		SubscribeToGlobalPropertyUpdates();
		if (HasGlobalProperty("Sync_"+UniqueName))
		{
			// Replays an already stored value as if it had just arrived, so the body snaps to the
			// shared state on its first physics step.
			OnGlobalPropertyUpdate(new VariableHashtable { { "Sync_"+UniqueName, this.GetGlobalProperty<short[]>("Sync_"+UniqueName) } });
		}
	}

	public void FixedUpdate()
	{
		// Without a local avatar nothing runs, not even pending remote updates.
		if (App.WorldManager.GetLocalAvatarComponent() == null) { return; }
		Rigidbody rb = GetComponent<Rigidbody>();

		if (_haveUpdate)
		{
			_haveUpdate = false;
			rb.position = _updatedPosition;
			rb.rotation = _updatedRotation;
			rb.velocity = _updatedVelocity;
			rb.angularVelocity = _updatedAngularVelocity;
			// Returning here means a step that applies remote state never publishes in the same
			// step.
			return;
		}
		
		bool amNear = (Vector3Utils.Distance(App.WorldManager.GetLocalAvatarComponent().transform.position, transform.position) < 5);
		
		if(amNear)
		{
			bool sendDelta = false;
			
			// These thresholds are squared: 0.5 means about 0.71 units of movement, 3.0 about 1.7
			// degrees of combined Euler change, and 0.25 a speed change of 0.5.
			if (Vector3Utils.SqrDistance(rb.position, _updatedPosition)>0.50f) { sendDelta = true; }
			if (Vector3Utils.SqrDistance(rb.rotation.eulerAngles, _updatedRotation.eulerAngles)>3.0f) { sendDelta = true; }
			if (Vector3Utils.SqrDistance(rb.velocity, _updatedVelocity)>0.25f) { sendDelta = true; }
			if (Vector3Utils.SqrDistance(rb.angularVelocity, _updatedAngularVelocity)>0.25f) { sendDelta = true; }

			if (sendDelta)
			{
				// To q or not to q, that is the question...
				if (!(Time.time - LastSyncTime > 1)) { sendDelta = false; }	// Max Rate.
			}

			if ( sendDelta ) 
			{
				LastSyncTime = Time.time;

				_updatedPosition = rb.position;
				_updatedRotation = rb.rotation;
				_updatedVelocity = rb.velocity;
				_updatedAngularVelocity = rb.angularVelocity;
				
				short[] cArray = new short[12];
		
				int i = -3;
				// i starts at -3 so the pre-increments give offsets 0, 3, 6 and 9: position,
				// rotation, velocity, then angular velocity.
				App.Quantizer.FixedRangeVector3ToBitArray(Vector3Utils.ToFloatArray(_updatedPosition), 400).CopyTo(cArray, i += 3);
				App.Quantizer.FixedRangeVector3ToBitArray(Vector3Utils.ToFloatArray(_updatedRotation.eulerAngles), 360).CopyTo(cArray, i += 3);
				App.Quantizer.FixedRangeVector3ToBitArray(Vector3Utils.ToFloatArray(_updatedVelocity), 200).CopyTo(cArray, i += 3);
				App.Quantizer.FixedRangeVector3ToBitArray(Vector3Utils.ToFloatArray(_updatedAngularVelocity), 200).CopyTo(cArray, i += 3);

				// Sync up if anyone is near, and connected to a server.
				if (NetworkBaseInternal.IsConnected) { this.SetGlobalProperty("Sync_" + UniqueName, cArray);	}
			}
		}
	}
	
	public override void OnGlobalPropertyUpdate(System.Collections.Generic.IDictionary<object, object> updates)
	{
		if (updates.ContainsKey("Sync_"+UniqueName))
		{
			// A null value is ignored and leaves any pending update untouched.
			if (updates["Sync_"+UniqueName]==null) { return; }
			
			_haveUpdate = true;
			short[] cArray = (short[]) updates["Sync_"+UniqueName];
			
			// The ranges passed to the decoder must match the ones used when encoding in
			// FixedUpdate.
			short[] tmp = new short[3];
			int i = -3;
			
			System.Array.Copy(cArray, i+=3, tmp, 0, 3);
			_updatedPosition = Vector3Utils.ArrayToVector(App.Quantizer.FixedRangeBitArrayToVector3(tmp, 400));

			System.Array.Copy(cArray, i+=3, tmp, 0, 3);
			_updatedRotation  = Quaternion.Euler(Vector3Utils.ArrayToVector(App.Quantizer.FixedRangeBitArrayToVector3(tmp, 360)));
			
			System.Array.Copy(cArray, i+=3, tmp, 0, 3);
			_updatedVelocity  = Vector3Utils.ArrayToVector(App.Quantizer.FixedRangeBitArrayToVector3(tmp, 200));

			System.Array.Copy(cArray, i+=3, tmp, 0, 3);
			_updatedAngularVelocity =  Vector3Utils.ArrayToVector(App.Quantizer.FixedRangeBitArrayToVector3(tmp, 200));
		}
		
		base.OnGlobalPropertyUpdate (updates);
	}
}
