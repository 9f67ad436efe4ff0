using UnityEngine;

namespace App
{
	// New-user-experience milestones: each is reported to the server once a session.
	internal static partial class TextureCache
	{
		internal static void EventTrigger(NUXEvent nuxEvent)
		{
			if (_knownPaths.Contains("nux/" + nuxEvent))
			{
				return;
			}
			_knownPaths.Add("nux/" + nuxEvent);
			WWWForm form = new WWWForm();
			form.AddField("event", nuxEvent.ToString());
			AppBootstrap.Request<GenericResponse>("nux/event/", form, response => Debug.Log("Milestone " + nuxEvent + ": " + response.Message), null);
		}
	}
}
