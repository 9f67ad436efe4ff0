/*
 * Keeps _state in step with the global property "propaactivator_" plus PropertyName, raising
 * OnActivate or OnDeactivate on each change. Activate and Deactivate write the property
 * themselves. Update polls it every frame to pick up values set by other code.
 */
using UnityEngine;
using UnityEngine.Events;

public class PropertyActivatorBaseInternal : BaseScript
{
	[Header("Property")]
	public string PropertyName;

	[Header("Events")]
	public UnityEvent OnActivate;

	public UnityEvent OnDeactivate;

	private bool _state;

	public void Start()
	{
		SubscribeToNetworkMessages();
		SubscribeToGlobalPropertyUpdates();
	}

	public void Activate()
	{
		if (!_state)
		{
			// _state is set before the property is written, so the next Update finds no difference
			// and does not fire the event a second time.
			_state = true;
			this.SetGlobalProperty("propaactivator_" + PropertyName, true);
			OnActivate.Invoke();
		}
	}

	public void Deactivate()
	{
		if (_state)
		{
			_state = false;
			this.SetGlobalProperty("propaactivator_" + PropertyName, false);
			OnDeactivate.Invoke();
		}
	}

	public void Toggle()
	{
		if (_state)
		{
			Deactivate();
		}
		else
		{
			Activate();
		}
	}

	public void Update()
	{
		if (HasGlobalProperty("propaactivator_" + PropertyName))
		{
			bool globalProperty = this.GetGlobalProperty<bool>("propaactivator_" + PropertyName);
			if (globalProperty != _state)
			{
				_state = globalProperty;
				if (globalProperty)
				{
					OnActivate.Invoke();
				}
				else
				{
					OnDeactivate.Invoke();
				}
			}
		}
	}
}
