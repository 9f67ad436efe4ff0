/*
 * Declares two NPBehave tasks. One is an empty wait task. The other, a partner task, reads the
 * creature and partner from the blackboard and stops as failed at once if there is no creature.
 * Otherwise it registers DoFrame as a clock update observer, which stopping removes before
 * reporting failure.
 */
using UnityEngine;
using NPBehave;

namespace App {
	internal class WaitTask : NPBehave.Task {

		public WaitTask (string id) : base (id) {

		}
	}

	internal partial class PartnerTask : NPBehave.Task
	{
		private CreatureBaseInternal _creature;
		private CreatureBaseInternal _partner;

	    public PartnerTask(string id) : base(id)
	    {

	    }

		protected override void DoStart()
		{
			_creature = Blackboard.Get<CreatureBaseInternal>("creature");
			_partner = Blackboard.Get<CreatureBaseInternal>("partner");

			if (_creature == null)
			{
				Stopped(false);
				return;
			}

			Clock.AddUpdateObserver(DoFrame);
		}

		protected override void DoStop()
		{
			Clock.RemoveUpdateObserver(DoFrame);
			Stopped(false);
		}
	}
}
