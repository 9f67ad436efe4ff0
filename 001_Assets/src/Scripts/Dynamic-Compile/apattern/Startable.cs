/*
 * Tracks the running exclusive activity in a static slot shared by all subclasses. StartRunning
 * stores the completion callback, claims the slot when exclusive and calls the subclass's
 * StartableStart. If another exclusive activity holds the slot, the user is asked first, and the
 * old activity is aborted only if they choose to switch.
 */
using System;
using UnityEngine;

#region Using Directives


#endregion

/// <summary>
/// Abstract class representing a state a Scene can be in Pattern.
/// </summary>
public abstract class Startable : BaseScript
{
	public bool IsExclusive;
    
    protected static Startable ActiveActivity;
	public static bool InActivity { get { return ActiveActivity != null; } }

    protected bool InitActiveStatus;
	private Action<bool> _endCallBack;

	/// <summary>
	/// The slot is emptied before the callback runs, so a callback that starts another exclusive
	/// activity is not stopped by this one.
	/// </summary>
	protected virtual void EndCallBack (bool succeed)
	{
		if (IsExclusive)
		{
			ActiveActivity = null;
		}
		
		if (_endCallBack != null) 
		{
			Debug.Log("Calling Success Callback");
			_endCallBack(succeed); 
		} 
		else 
		{
			Debug.Log("Startable : _endCallBack is null.");
		}
	}
	
	public void StartRunning(Action<bool> endCallBack)
	{
		if (IsExclusive)
		{
			if (InActivity)
			{
				App.CallbackHelpers.MessageBoxQuestion(
                    "You need to abort your current activity to start a new one.",
                    "Switch Activity",
					delegate () 
					{
						if (ActiveActivity != null)
						{
							// Aborting the old activity runs its EndCallBack, which empties the
							// slot before this one claims it.
							ActiveActivity.Abort();
						}
			            _endCallBack = endCallBack;
			            if (IsExclusive)
			            {
			                ActiveActivity = this;
			            }

			            StartableStart();
					}, "Stay", null);
				
				return;
			}
		}
		
		_endCallBack = endCallBack;
        if (IsExclusive)
        {
        	ActiveActivity = this;
        }
		
		StartableStart();
	}

    protected abstract void StartableStart();
    protected abstract void StartableAbort();
	public virtual void Abort()
	{
		if (IsExclusive)
		{
			if (InActivity)
			{
				// The callback hears false before the subclass's own abort step runs.
				EndCallBack(false);
            	StartableAbort();
			}
		}
	}
}
