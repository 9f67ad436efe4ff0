/*
 * Lets script code subscribe to the trigger and collision events of the wrapped game object. Each
 * method adds a handler to the object's event receiver. When Unity reports the event, that handler
 * passes the script callback to the runtime's RunGameEvent, with a new wrapper for the other
 * collider's object or for the collision. If the object has no receiver, the subscription is
 * silently dropped.
 */
using System;
using UnityEngine;
using TeldeVik.Scripting.Scene;

namespace TeldeVik.Scripting.Types
{
	public partial class SGameObject
	{
		public void OnTriggerStart (Action<SGameObject> e)
		{
			if (eventReciever != null)
				eventReciever.OnTriggerEnterEvent += delegate(Collider c) { script.runtime.RunGameEvent (delegate() { e (new SGameObject (c.gameObject, script)); }); };
		}

		public void OnTriggerStay (Action<SGameObject> e)
		{
			if (eventReciever != null)
				eventReciever.OnTriggerStayEvent += delegate(Collider c) { script.runtime.RunGameEvent (delegate() { e (new SGameObject (c.gameObject, script)); }); };
		}

		public void OnTriggerExit (Action<SGameObject> e)
		{
			if (eventReciever != null)
				eventReciever.OnTriggerExitEvent += delegate(Collider c) { script.runtime.RunGameEvent (delegate() { e (new SGameObject (c.gameObject, script)); }); };
		}

		public void OnCollisionEnter (Action<SPhysicsHit> e)
		{
			if (eventReciever != null)
				eventReciever.OnCollisionEnterEvent += delegate(Collision c) { script.runtime.RunGameEvent (delegate() { e (new SPhysicsHit (c, script)); }); };
		}

		public void OnCollisionStay (Action<SPhysicsHit> e)
		{
			if (eventReciever != null)
				eventReciever.OnCollisionStayEvent += delegate(Collision c) { script.runtime.RunGameEvent (delegate() { e (new SPhysicsHit (c, script)); }); };
		}

		public void OnCollisionExit (Action<SPhysicsHit> e)
		{
			if (eventReciever != null)
				eventReciever.OnCollisionExitEvent += delegate(Collision c) { script.runtime.RunGameEvent (delegate() { e (new SPhysicsHit (c, script)); }); };
		}
	}
}
