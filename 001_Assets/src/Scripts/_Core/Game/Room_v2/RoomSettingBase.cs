/*
 * A toggleable room option driven by network state. It fires OnActivate or OnDeactivate only when
 * the received state differs from the current one. CurrentState starts false, so a first false
 * does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class RoomSettingBaseInternal
{
    
    public string Name;
    public bool OwnerOnly;
    public bool DefaultState;

    [NetworkGUID]
    [HeaderAttribute("Network ID")]
    public string ID = Guid.NewGuid().ToString("N");
    
    public UnityEvent OnActivate;
    public UnityEvent OnDeactivate;

    internal bool CurrentState;

    public void SetFromNetwork(bool state)
    {
        if (CurrentState != state)
        {
            if (state)
                OnActivate.Invoke();
            else
                OnDeactivate.Invoke();

            CurrentState = state;
        }
    }
}
