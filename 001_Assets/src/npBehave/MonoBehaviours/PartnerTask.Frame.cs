namespace App {
	internal partial class PartnerTask
	{
		// Each update the creature keeps with its partner; the task fails once either of them is gone.
		private void DoFrame()
		{
			if (_creature == null || _partner == null)
			{
				Clock.RemoveUpdateObserver(DoFrame);
				Stopped(false);
				return;
			}
			if (_creature.Locomotion != null)
			{
				_creature.Locomotion.GoToPosition(_partner.transform.position);
			}
		}
	}
}
