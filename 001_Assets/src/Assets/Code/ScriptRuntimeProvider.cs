/*
 * Wraps a Unity GameObject so MoonSharp scripts can read and change its transform, hierarchy,
 * activity and name, reach its components through wrapper types, and hook per-frame, lifecycle and
 * mouse callbacks that the owning script's runtime dispatches. The wrapper also derives a string
 * identity for the object, GlobalID, and caches it in forceID together with the forceIdStable flag
 * read by HasStableID. The lookup tries, in order, an ID from the scene bundle, a furniture
 * component or a synchronised object's channel on the object itself, then the same on each
 * ancestor combined with the name path, and finally a hash of position and name. Callbacks only
 * attach after SubscribeToEvents has put a receiver component on the object. Many accessors call
 * CheckNull first, so a script touching a destroyed object gets an exception with a readable
 * message.
 */
using System;
using UnityEngine;
using TeldeVik.Scripting.Scene;
using TeldeVik.Scripting.Components;
using MoonSharp.Interpreter;
using App;

namespace TeldeVik.Scripting.Types
{
	public partial class SGameObject
	{
		/// <summary>
		/// The wrapped object; once Unity destroys it, it compares equal to null, which Exists and
		/// CheckNull rely on.
		/// </summary>
		internal GameObject Target;
		/// <summary>
		/// -1 means the owner has not been looked up yet; any other value, zero included, is kept
		/// and returned on later reads.
		/// </summary>
		private long _owner = -1;
		/// <summary>
		/// Stays null until SubscribeToEvents runs, and every On* registration below is skipped
		/// while it is null.
		/// </summary>
		private ScriptingGameObjectEventReciever eventReciever;
		private SScript script;
		/// <summary>
		/// Cached GlobalID; once set, GlobalID and HasStableID return from it without searching
		/// again.
		/// </summary>
		private string forceID;
		/// <summary>
		/// True only when the cached ID came from the main object's own bundle or furniture ID,
		/// false for derived, synchronised or position-based IDs.
		/// </summary>
		private bool forceIdStable;

		internal SGameObject (GameObject target, SScript script)
		{
			Target = target;
			this.script = script;
		}

		public long Owner 
		{
			get 
			{
				// A zero result is cached like any other, so the lookup runs at most once per
				// wrapper.
				if (_owner == -1)
				{
					_owner = script.runtime.FindObjectOwner (Target);
				}
				// Because zero is cached, this warning repeats on every read while player search
				// is disabled.
				if (_owner == 0 && !WorldManager.allowPlayerSearch)
				{
					Debug.Log ("WARNING: Script owner is returning zero");
				}
				return _owner;
			}
		}

		public int LocalID {
			get {
				// Unity instance IDs are unique within the running session only, unlike GlobalID.
				return Target.GetInstanceID ();
			}
		}

		public bool HasStableID
		{
			get
			{
				if (!string.IsNullOrEmpty (forceID))
				{
					return forceIdStable;
				}

				// Reading GlobalID here is for its side effect: it fills forceID and
				// forceIdStable, and the string itself is discarded.
				string id = GlobalID;
				return forceIdStable;
			}
		}

		public string GlobalID {
			get {
				if (!string.IsNullOrEmpty (forceID))
				{
					return forceID;
				}

				GameObject goWorkingOn = Target;
				string id;
				// With isMainObject true, a bundle or furniture hit caches forceID and marks it
				// stable inside the call, so later reads return at the check above.
				if (CompileStableIDFromItem(goWorkingOn, true, out id))
				{
					return id;
				}
				else
				{
					//three basic layers; find first id -> path -> position
					//This means that while the position etc can change, as soon as we find an ID anywhere it will remain the same.
					//The path could change if _this_ GameObject shifts in the hierarchy.
					string pth = "";

					// Names gather from the target upward, child first: for Shade under Lamp under
					// Desk, the loop tests Lamp with "/Shade", then Desk with "/Shade/Lamp".
					while (goWorkingOn.transform.parent != null)
					{
						pth = pth + "/" + goWorkingOn.name;

						goWorkingOn = goWorkingOn.transform.parent.gameObject;
						if (CompileStableIDFromItem (goWorkingOn, false, out id))
						{
							forceIdStable = false; //force forever
							// Guid(string) throws FormatException unless the hash string is in a
							// format it accepts, such as 32 hex digits; the result is cached and
							// marked unstable.
							forceID = new System.Guid (MD5Wrapper.Md5Sum(id + pth)).ToString ("D");
							return forceID;
						}
					}

					//No ID from our parent hierarchy; fall back to position and name

					string md5 = MD5Wrapper.Md5Sum (Target.transform.position + Target.name);
					System.Guid g = new System.Guid (md5);
					forceIdStable = false;
					forceID = g.ToString ("D");
					return forceID;
				}
			}
		}

		/// <summary>
		/// Returns false only if no valid stable ID could be generated.
		/// </summary>
		/// <returns><c>true</c>, if stable ID from item was compiled, <c>false</c> otherwise.</returns>
		/// <param name="item">Item.</param>
		private bool CompileStableIDFromItem(GameObject item, bool isMainObject, out string stableId)
		{
			if (script.runtime.currentSceneBundle != null)
			{
				//try get from bundle
				if (script.runtime.currentSceneBundle != null)
				{
					// The bundle indexer is only read after hasStableIDForObject confirms an entry
					// for this object.
					if (script.runtime.currentSceneBundle.hasStableIDForObject (item))
					{
						if (isMainObject)
						{
							forceIdStable = true;
							forceID = script.runtime.currentSceneBundle [item];
							stableId = forceID;
							return true;
						}

						stableId = script.runtime.currentSceneBundle [item];
						return true;
					}
				}
			}

			RoomFurnitureBaseInternal ch = item.GetComponent<RoomFurnitureBaseInternal>();
			if (ch != null)
			{
				if (isMainObject)
				{
					forceIdStable = true;
					// The furniture's LocalID becomes the GUID value directly, so it must be
					// something a Guid constructor accepts.
					forceID = new Guid(ch.LocalID).ToString ("D");
					stableId = forceID;
					return true;
				}

				stableId = new Guid(ch.LocalID).ToString ("D");
				return true;
			}

			SynchronisedObjectBaseInternal sobj = item.GetComponent<SynchronisedObjectBaseInternal> ();
			if (sobj != null)
			{
				MessageChannel channel = sobj.Channel;

				// BitConverter uses the machine's byte order, and only the first four bytes of
				// each value are used.
				byte[] channelBytes = System.BitConverter.GetBytes (channel.Channel);
				byte[] ownerBytes = System.BitConverter.GetBytes (channel.PlayerID);

				// The channel fills the fourth group and the start of the fifth, the player ID the
				// rest: on a little-endian machine, channel 5 and player 7 give
				// 00000000-0000-0000-0500-000007000000.
				System.Guid np = new System.Guid (0, 0, 0, channelBytes [0],
					channelBytes [1],
					channelBytes [2],
					channelBytes [3],
					ownerBytes [0],
					ownerBytes [1],
					ownerBytes [2],
					ownerBytes [3]
				);

				if (isMainObject)
				{
					// Caches the ID but leaves forceIdStable untouched, so HasStableID reports
					// false for synchronised objects unless it was set earlier.
					forceID = np.ToString ("D");
					stableId = forceID;
					return true;
				}

				stableId = np.ToString ("D");
				return true;
			}

			// Callers must treat a false result as no ID; stableId is null then.
			stableId = null;
			return false;
		}

		/// <summary>
		/// Must run before any On* registration, or those registrations are silently dropped.
		/// </summary>
		public void SubscribeToEvents ()
		{
			CheckNull ();
			//we want a small event dispatcher to give us lag free callbacks from the player

			if (eventReciever == null)
			{
				//Try get existing one first.
				eventReciever = Target.GetComponent<ScriptingGameObjectEventReciever> ();
				if (eventReciever == null)
					eventReciever = Target.AddComponent<ScriptingGameObjectEventReciever> ();

			}
		}

		private void CheckNull ()
		{
			// Unity's overloaded equality makes a destroyed object compare equal to null here, not
			// only a null reference.
			if (Target == null)
				throw new System.NullReferenceException ("A script is trying to access a GameObject which no longer exists in the scene.");
		}

		public bool Exists
		{
			get 
			{
				// After Destroy this stays true until Unity finishes the destruction at the end of
				// the frame.
				return Target != null;
			}
		}

		public void SetSiblingIndex (int newIndex)
		{
			Target.transform.SetSiblingIndex (newIndex);
		}

		#region IScriptGameObject implementation
		/// <summary>
		/// The copy gets a fresh wrapper with no receiver and no cached ID, so SubscribeToEvents
		/// and GlobalID start over for it.
		/// </summary>
		public SGameObject Duplicate ()
		{
			var go = GameObject.Instantiate (Target);
			return new SGameObject (go, script);
		}
		#endregion

		#region Components

		/// <summary>
		/// Each component getter builds a new wrapper per read and returns null when the component
		/// is absent; none of them call CheckNull.
		/// </summary>
		public SLight Light
		{
			get
			{
				Light l = Target.GetComponent<Light> ();
				if (l == null)
					return null;

				return new SLight (l);
			}
		}

		public SLight AddLight()
		{
			Light l = Target.AddComponent<Light> ();
			return new SLight (l);
		}

		public SAnimator Animator
		{
			get
			{
				Animator anim = Target.GetComponent<Animator> ();
				if (anim == null)
					return null;

				return new SAnimator (anim);
			}
		}

		public SAudioSource Audio
		{
			get
			{
				AudioSource c = Target.GetComponent<AudioSource> ();
				if (c == null)
					return null;

				return new SAudioSource(c);
			}
		}

		public SAudioSource AddAudioSource()
		{
			AudioSource aud = Target.AddComponent<AudioSource> ();
			return new SAudioSource (aud);
		}

		public SBrowserSurface Browser
		{
			get
			{
				BrowserSurfaceBaseInternal c = Target.GetComponent<BrowserSurfaceBaseInternal> ();
				if (c == null)
					return null;

				return new SBrowserSurface(c);
			}
		}
		
		public SRenderer Renderer
		{
			get
			{
				Renderer mc = Target.GetComponent<Renderer> ();
				if (mc == null)
					return null;

				return new SRenderer (mc);
			}
		}

		[Obsolete("Use GetComponent to access Scripting Modular Vehicle scripts", false)]
		public SModularVehicle Vehicle
		{
			get
			{
				ModularVehicleBaseInternal mc = Target.GetComponent<ModularVehicleBaseInternal> ();
				if (mc == null)
					return null;

				return new SModularVehicle (mc);
			}
		}

		public SClickable Clickable
		{
			get
			{
				ClickableBaseInternal mc = Target.GetComponent<ClickableBaseInternal> ();
				if (mc == null)
					return null;

				return new SClickable (mc, script);
			}
		}

		public SClickable AddClickable()
		{
			ClickableBaseInternal mc = Target.AddComponent<ClickableBaseInternal>();
			return new SClickable (mc, script);
		}

		public SEmbeddedVideo EmbeddedVideo
		{
			get
			{
				// Returns null whatever components the object has.
				return null;
			}
		}

		public SAvatar Avatar
		{
			get
			{
				AvatarComponentBaseInternal mc = Target.GetComponent<AvatarComponentBaseInternal>();
				if (mc == null)
					return null;

				return new SAvatar (mc, script);
			}
		}

		public SRigidbody Rigidbody
		{
			get
			{
				Rigidbody mc = Target.GetComponent<Rigidbody>();
				if (mc == null)
					return null;

				return new SRigidbody (mc, script);
			}
		}

		public SRigidbody AddRigidbody()
		{
			Rigidbody mc = Target.AddComponent<Rigidbody>();
			return new SRigidbody (mc, script);
		}

		public SCollider Collider
		{
			get
			{
				Collider mc = Target.GetComponent<Collider>();
				if (mc == null)
					return null;

				return new SCollider (mc);
			}
		}

		public SAudioReactiveBase AudioReactive
		{
			get
			{
				AudioReactiveBaseInternal mc = Target.GetComponent<AudioReactiveBaseInternal>();
				if (mc == null)
					return null;

				return new SAudioReactiveBase (mc);
			}
		}

		public STrailRenderer TrailRenderer
		{
			get
			{
				TrailRenderer trailComponent = Target.GetComponent<TrailRenderer>();
				if (trailComponent == null)
					return null;

				return new STrailRenderer (trailComponent);
			}
		}

		public SLineRenderer LineRenderer
		{
			get
			{
				LineRenderer trailComponent = Target.GetComponent<LineRenderer>();
				if (trailComponent == null)
					return null;

				return new SLineRenderer (trailComponent);
			}
		}

		public SUIToggle UIToggle
		{
			get
			{
				UnityEngine.UI.Toggle trailComponent = Target.GetComponent<UnityEngine.UI.Toggle>();
				if (trailComponent == null)
					return null;

				return new SUIToggle (trailComponent, script);
			}
		}

		public SUIDropdown UIDropdown
		{
			get
			{
				UnityEngine.UI.Dropdown trailComponent = Target.GetComponent<UnityEngine.UI.Dropdown>();
				if (trailComponent == null)
					return null;

				return new SUIDropdown (trailComponent, script);
			}
		}

		public SUIButton UIButton
		{
			get
			{
				UnityEngine.UI.Button trailComponent = Target.GetComponent<UnityEngine.UI.Button>();
				if (trailComponent == null)
					return null;

				return new SUIButton (trailComponent, script);
			}
		}

		public SUIText UIText
		{
			get
			{
				UnityEngine.UI.Text trailComponent = Target.GetComponent<UnityEngine.UI.Text>();
				if (trailComponent == null)
					return null;

				return new SUIText (trailComponent);
			}
		}

		public SUICanvas UICanvas
		{
			get
			{
				UnityEngine.Canvas canvasComponent = Target.GetComponent<UnityEngine.Canvas>();
				if (canvasComponent == null)
					return null;

				return new SUICanvas (canvasComponent);
			}
		}

		public SUIImage UIImage
		{
			get
			{
				UnityEngine.UI.Image trailComponent = Target.GetComponent<UnityEngine.UI.Image>();
				if (trailComponent == null)
					return null;

				return new SUIImage (trailComponent);
			}
		}

		public SUIRawImage UIRawImage
		{
			get
			{
				UnityEngine.UI.RawImage trailComponent = Target.GetComponent<UnityEngine.UI.RawImage>();
				if (trailComponent == null)
					return null;

				return new SUIRawImage(trailComponent);
			}
		}

		public SUIInputField UIInputField
		{
			get
			{
				UnityEngine.UI.InputField trailComponent = Target.GetComponent<UnityEngine.UI.InputField>();
				if (trailComponent == null)
					return null;

				return new SUIInputField (trailComponent);
			}
		}

		public SCamera Camera
		{
			get
			{
				UnityEngine.Camera camComponent = Target.GetComponent<UnityEngine.Camera>();
				if (camComponent == null)
					return null;

				return new SCamera (camComponent);
			}
		}

		public SMeshRenderer MeshRenderer
		{
			get
			{
				MeshRenderer mc = Target.GetComponent<MeshRenderer>();
				if (mc == null)
					return null;

				return new SMeshRenderer (mc);
			}
		}

		public SNavMeshAgent NavMeshAgent
		{
			get
			{
				UnityEngine.AI.NavMeshAgent mc = Target.GetComponent<UnityEngine.AI.NavMeshAgent>();
				if (mc == null)
					return null;

				return new SNavMeshAgent (mc);
			}
		}

		public SNavMeshAgent AddNavMeshAgent()
		{
			UnityEngine.AI.NavMeshAgent newComponent = Target.AddComponent<UnityEngine.AI.NavMeshAgent> ();
			return new SNavMeshAgent (newComponent);
		}

		public SParticleSystem ParticleSystem
		{
			get
			{
				ParticleSystem mc = Target.GetComponent<ParticleSystem>();
				if (mc == null)
					return null;

				return new SParticleSystem (mc);
			}
		}

		public SRectTransform RectTransform
		{
			get
			{
				RectTransform mc = Target.GetComponent<RectTransform>();
				if (mc == null)
					return null;

				return new SRectTransform (mc);
			}
		}

		public SSeat Seat
		{
			get
			{
				SeatImprovedBaseInternal mc = Target.GetComponent<SeatImprovedBaseInternal>();
				if (mc == null)
					return null;

				return new SSeat (mc);
			}
		}

		public SSeat AddSeat()
		{
			return new SSeat (Target.AddComponent<SeatImprovedBaseInternal> ());
		}

		public SSkinnedMeshRenderer SkinnedMeshRenderer
		{
			get
			{
				SkinnedMeshRenderer mc = Target.GetComponent<SkinnedMeshRenderer>();
				if (mc == null)
					return null;

				return new SSkinnedMeshRenderer (mc);
			}
		}

		public SSceneBackgroundMusic Radio
		{
			get
			{
				SceneBackgroundMusicBaseInternal mc = Target.GetComponent<SceneBackgroundMusicBaseInternal>();
				if (mc == null)
					return null;

				return new SSceneBackgroundMusic (mc);
			}
		}

		public STerrain Terrain
		{
			get
			{
				Terrain mc = Target.GetComponent<Terrain>();
				if (mc == null)
					return null;

				return new STerrain (mc);
			}
		}

		#endregion

		#region SGameObject Wrapper

		/// <summary>
		/// Each call adds another handler and nothing removes them, so registering twice runs the
		/// callback twice per event; the callback runs through the runtime's RunGameEvent rather
		/// than directly.
		/// </summary>
		public void OnAwake (Action e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnAwake += delegate() {
					script.runtime.RunGameEvent (e);
				};
			}
		}
		
		/// <summary>
		/// The closure is wrapped in a delegate so the runtime can invoke the script function the
		/// same way it runs an Action.
		/// </summary>
		public void OnAwake (Closure e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnAwake += delegate() {
					script.runtime.RunGameEvent (delegate() {
						e.Call ();
					});
				};
			}
		}

		public void OnStart (Action e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnStart += delegate() {
					script.runtime.RunGameEvent (e);
				};
			}
		}

		public void OnStart (Closure e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnStart += delegate() {
					script.runtime.RunGameEvent (delegate() {
						e.Call ();
					});
				};
			}
		}

		public void OnEnable (Action e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnEnableEvent += delegate() {
					script.runtime.RunGameEvent (e);
				};
			}
		}

		public void OnEnable (Closure e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnEnableEvent += delegate() {
					script.runtime.RunGameEvent (delegate() {
						e.Call ();
					});
				};
			}
		}

		public void OnDisable (Action e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnDisableEvent += delegate() {
					script.runtime.RunGameEvent (e);
				};
			}
		}

		public void OnDisable (Closure e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnDisableEvent += delegate() {
					script.runtime.RunGameEvent (delegate() {
						e.Call ();
					});
				};
			}
		}

		public void OnFixedUpdate (Action e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnFixedUpdate += delegate() {
					script.runtime.RunGameEvent (e);
				};
			}
		}

		public void OnFixedUpdate (Closure e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnFixedUpdate += delegate() {
					script.runtime.RunGameEvent (delegate() {
						// The FixedUpdate, LateUpdate, Update and MouseDown closure variants pass
						// this wrapper as the argument, while the Awake, Start, Enable and Disable
						// variants pass none.
						e.Call (this);
					});
				};
			}
		}

		public void OnLateUpdate (Action e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnLateUpdate += delegate() {
					script.runtime.RunGameEvent (e);
				};
			}
		}

		public void OnLateUpdate (Closure e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnLateUpdate += delegate() {
					script.runtime.RunGameEvent (delegate() {
						e.Call (this);
					});
				};
			}
		}

		public void OnTriggerStart (Closure e)
		{
			// Adapts the script closure to the overload that takes an SGameObject callback,
			// passing the other object as the closure's argument.
			OnTriggerStart (delegate(SGameObject g) {
				e.Call (g);
			});
		}

		public void OnTriggerStay (Closure e)
		{
			OnTriggerStay (delegate(SGameObject g) {
				e.Call (g);
			});
		}

		public void OnTriggerExit (Closure e)
		{
			OnTriggerExit (delegate(SGameObject g) {
				e.Call (g);
			});
		}

		public void OnCollisionEnter (Closure e)
		{
			// Adapts the closure to the SPhysicsHit overload; the hit wrapper becomes the
			// closure's only argument.
			OnCollisionEnter (delegate(SPhysicsHit hit) {
				e.Call (hit);
			});
		}

		public void OnCollisionStay (Closure e)
		{
			OnCollisionStay (delegate(SPhysicsHit hit) {
				e.Call (hit);
			});
		}

		public void OnCollisionExit (Closure e)
		{
			OnCollisionExit (delegate(SPhysicsHit hit) {
				e.Call (hit);
			});
		}

		public void OnUpdate (Action e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnUpdate += delegate() {
					script.runtime.RunGameEvent (e);
				};
			}
		}

		public void OnUpdate (Closure e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnUpdate += delegate() {
					script.runtime.RunGameEvent (delegate() {
						e.Call (this);
					});
				};
			}
		}

		public void OnMouseDown (Action e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnMouseDownEvent += delegate() {
					script.runtime.RunGameEvent (e);
				};
			}
		}

		public void OnMouseDown (Closure e)
		{
			if (eventReciever != null)
			{
				eventReciever.OnMouseDownEvent += delegate() {
					script.runtime.RunGameEvent (delegate() {
						e.Call (this);
					});
				};
			}
		}

		#endregion

		public bool Active
		{
			get 
			{
				CheckNull ();
				// Reads activeInHierarchy, so after setting true this still returns false while
				// any ancestor is inactive.
				return Target.activeInHierarchy;
			}
			set { 
				CheckNull ();
				// SetActive changes only this object's own flag, not its parents'.
				Target.SetActive (value);
			}
		}

		public int Layer 
		{
			get 
			{
				CheckNull ();
				return Target.layer;
			}
			set 
			{
				CheckNull ();
				Target.layer = value;
			}
		}

		public string Tag 
		{
			get 
			{
				CheckNull ();
				return Target.tag;
			}
		}

		public string Name 
		{
			get 
			{
				CheckNull ();
				return Target.name;
			}
			set 
			{
				CheckNull ();
				Target.name = value;
			}
		}

		public void SetParent (SGameObject other, bool worldPositionStays = true)
		{
			CheckNull ();
			// other must be non-null; there is no check on it or on its Target.
			Target.transform.SetParent (other.Target.transform, worldPositionStays);
		}

		public SGameObject Parent 
		{
			get 
			{
				CheckNull ();
				if (Target.transform.parent == null)
					return null;
				// Returns a new wrapper each time, so its cached owner and ID are not shared with
				// other wrappers of the same object.
				return new SGameObject(Target.transform.parent.gameObject, script);
			}
			set 
			{
				CheckNull ();
				
				// Before reparenting, an ObjectOwner component records the owner found for the
				// object's current position; an existing one is left as it is.
				if (Target.GetComponent<ObjectOwner> () == null)
				{
					ObjectOwner owner = Target.AddComponent<ObjectOwner> ();
					owner.Owner = script.runtime.FindObjectOwner (Target);
				}

				if (value != null)
				{
					if (value.Target == null)
					{
						// Returns without moving the object, though any ObjectOwner added above
						// stays.
						ScriptingRuntimeBaseInternal.ReportFault ("Attempted to set a game object which had null value.", false, null);
						return;
					}

					// Assigning transform.parent keeps the world position, like SetParent with
					// worldPositionStays true.
					Target.transform.parent = value.Target.transform;
				}
				else
				{
					Target.transform.parent = null;
				}
			}
		}

		public SGameObject Root 
		{
			get 
			{
				CheckNull ();
				return new SGameObject(Target.transform.root.gameObject, script);
			}
		}

		public SGameObject[] Children 
		{
			get 
			{
				CheckNull ();
				// Only direct children, in sibling order, as a snapshot taken at the time of the
				// call.
				int c = Target.transform.childCount;
				SGameObject[] items = new SGameObject[c];

				for (int i = 0; i < c; i++)
				{
					items[i] = new SGameObject(Target.transform.GetChild (i).gameObject, script);
				}

				return items;
			}
		}

		public SGameObject Find (string name)
		{
			// Transform.Find matches a direct child name or a slash-separated relative path; it
			// does not call CheckNull.
			Transform g = Target.transform.Find (name);
			if (g == null)
				return null;
			return new SGameObject (g.gameObject, script);
		}

		public SGameObject FindInChildren (string name)
		{
			// The search is done by TransformUtils; a miss returns null rather than an empty
			// wrapper.
			GameObject g = TransformUtils.FindInChildren (Target, name);
			if (g != null)
				return new SGameObject (g, script);
			return null;
		}

		public SVector WorldPosition 
		{
			get 
			{
				CheckNull ();
				return new SVector (Target.transform.position.x, Target.transform.position.y, Target.transform.position.z);
			}
			set
			{
				CheckNull ();
				Target.transform.position = new Vector3 (value.X, value.Y, value.Z);
			}
		}

		public SVector LocalPosition 
		{
			get 
			{
				CheckNull ();
				return new SVector (Target.transform.localPosition.x, Target.transform.localPosition.y, Target.transform.localPosition.z);
			}
			set 
			{
				CheckNull ();
				Target.transform.localPosition = new Vector3 (value.X, value.Y, value.Z);
			}
		}

		public SQuaternion WorldRotation 
		{
			get 
			{
				CheckNull ();
				return new SQuaternion (Target.transform.rotation);
			}
			set 
			{
				CheckNull ();
				Target.transform.rotation = value.ToUnityQuaternion ();
			}
		}

		public SQuaternion LocalRotation 
		{
			get 
			{
				CheckNull ();
				return new SQuaternion (Target.transform.localRotation);
			}
			set 
			{
				CheckNull ();
				Target.transform.localRotation = value.ToUnityQuaternion ();
			}
		}

		public SVector LocalScale 
		{
			get 
			{
				CheckNull ();
				return new SVector (Target.transform.localScale.x, Target.transform.localScale.y, Target.transform.localScale.z);
			}
			set 
			{
				CheckNull ();
				Target.transform.localScale = new Vector3 (value.X, value.Y, value.Z);
			}
		}

		public SVector WorldScale 
		{
			get 
			{
				CheckNull ();
				// lossyScale is derived from the parent chain and can only be read, which is why
				// this has no setter.
				return new SVector (Target.transform.lossyScale.x, Target.transform.lossyScale.y, Target.transform.lossyScale.z);
			}
		}

		public SVector Forward 
		{
			get 
			{
				// Forward, Up and Right skip CheckNull, unlike the position and rotation
				// accessors.
				return new SVector (Target.transform.forward);
			}
		}

		public SVector Up 
		{
			get 
			{
				return new SVector (Target.transform.up);
			} 
		}

		public SVector Right 
		{
			get 
			{
				return new SVector (Target.transform.right);
			}
		}

		public void Destroy ()
		{
			// Unity defers the destruction to the end of the current frame, so this object remains
			// usable until then.
			GameObject.Destroy (Target);
		}

		public SComponent GetComponent (string name)
		{
			CheckNull ();
			// Looks up the component by type name; the wrapper is returned even when no match is
			// found and c is null.
			Component c = Target.GetComponent (name);
			return new SComponent (c);
		}
	}
}
