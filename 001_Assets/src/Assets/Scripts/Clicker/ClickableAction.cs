using System;
using UnityEngine;

public class ClickableAction
{
    public Action OnClick;
    public string Name;
    public string Tooltip;

    public bool RemoveAfterClick = true;

    /// <summary>
    /// Called return Object is clickable or not;
    /// </summary>
    public Func<bool> CanBeClickedNow;

}
