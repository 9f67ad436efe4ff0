/*
 * Makes a scene object clickable. A click either runs one direct callback or, if there is none,
 * opens a pop-up menu of named actions added through AddAction. A static hook can suspend clicking
 * and highlighting on every instance while that hook is active. A static field tracks the single
 * clickable currently highlighted, so highlighting one clears the previous one. Start and Awake
 * prepare the object by giving it a collider and finding a renderer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App;


[AddComponentMenu("")]
public class ClickableBaseInternal : MonoBehaviour, IClickable
{
    /// <summary>
    /// Called when object was clicked.
    /// </summary>
    public Action OnClick;

    /// <summary>
    /// Called return Object is clickable or not;
    /// </summary>
    public Func<bool> CanBeClickedNow;

    /// <summary>
    /// The cursor to display when hover over the object.
    /// </summary>
    public Texture2D CustomCursor;
    public string Tooltip;

    public Renderer Renderer;

    public ClickType Type = ClickType.Default;

    public Texture2D Cursor { get { return CustomCursor; } }

    public static ClickableBaseInternal HightlightedClickable;

    // Click Type
    public enum ClickType
    {
        Default,
        Sit,
        Animate,
        Buy
    }

    // Get Color for Effect
    public static Color GetColor(ClickType type)
    {

        // Sit gets an orange tint; Default, Animate and Buy all fall through to blue.
        if (type == ClickType.Sit)
        {
            return new Color(1.0f, 0.4f, 0.0f);
        }
        else
        {
            return new Color(0.0f, 0.5f, 1.0f);
        }
    }

    /// <summary>
    /// Created on the first AddAction, so it stays null until an action is added; every user checks
    /// for null.
    /// </summary>
    private List<ClickableAction> _actionList = null;

    /// <summary>
    /// This action is removed after click.
    /// </summary>
    public bool AddAction(Action onClick, string name, string tooltip = "", Func<bool> canBeClickedNow = null)
    {
        // A null callback is refused with a warning and a false result.
        if (onClick == null)
        {
            Debug.LogWarning("WARNING: Trying to add an empty click callback which name is " + name);
            return false;
        }
        // RemoveAfterClick is not set here, so every added action keeps its default of true.
        var action = new ClickableAction()
        {
            OnClick = onClick,
            Name = name,
            Tooltip = tooltip,
            CanBeClickedNow = canBeClickedNow
        };

        if (_actionList == null)
            _actionList = new List<ClickableAction>();

        _actionList.Add(action);

        return true;
    }

    public void ClearActionList()
    {
        if (this._actionList == null)
        {
            return;
        }

        for (int i = 0; i < this._actionList.Count; i++)
        {
            this._actionList.RemoveAt(i);
        }

        this._actionList.Clear();
    }

    public void InvokeClick()
    {
        // Clicks are ignored silently while the shared hook object is active.
        if (_disableWhileActive != null && _disableWhileActive.gameObject.activeInHierarchy)
            return;

        // A failed gate clears this object's highlight and shows a notice instead of running
        // anything.
        if (CanBeClickedNow != null && !CanBeClickedNow())
        {
            Highlight(false);
            HintManager.ShowNotice("Click Action", "This action cannot be used right now.", Constants.NoticeType.Info);
            return;
        }

        // A direct OnClick wins over the action list; the menu opens only when OnClick is null.
        if (OnClick != null)
            OnClick();
        else if (_actionList != null && _actionList.Count > 0)
            PopMenuBaseInternal.ShowMenu(_actionList);
        else
            Debug.LogWarning("WARNING: Clicking on an object( " + gameObject.name + " ) with no click callback set.");
    }

    public static void DisableAllClickables(Transform hook)
    {
        _disableWhileActive = hook;
    }

    public static void ClearDisableClickables()
    {
        _disableWhileActive = null;
    }

    public void Start()
    {
        gameObject.layer = 11;

        if(this.GetComponent<Collider>() == null)
        {
            var boxCollider = this.gameObject.AddComponent<BoxCollider>();
        }
    }

    /// <summary>
    /// Static, so one hook set through DisableAllClickables affects every instance until
    /// ClearDisableClickables.
    /// </summary>
    private static Transform _disableWhileActive;

    public void Highlight(bool isHighlight)
    {
        if (!GlobalSettings.EnabledHighlight)
        {
            HightlightedClickable = null;
            return;
        }
        if (_disableWhileActive != null && _disableWhileActive.gameObject.activeInHierarchy)
            isHighlight = false;

        if (CanBeClickedNow != null && !CanBeClickedNow())
        {
            isHighlight = false;
        }

        // Only one clickable is highlighted at a time. If another holds it, that one is
        // unhighlighted first, which sets the static to null. This one then takes it, and the
        // recursive call keeps it or clears it depending on isHighlight.
        if (HightlightedClickable == null || HightlightedClickable == this)
        {
            HightlightedClickable = (isHighlight ? this : null);
        }
        else
        {
            HightlightedClickable.Highlight(false);
            HightlightedClickable = this;
            Highlight(isHighlight);
        }

        if (!isHighlight)
        {
            HightlightedClickable = null;
        }

    }

    /// <summary>
    /// Prefers the given renderer, then a SkinnedMeshRenderer in children, then any Renderer in
    /// children; Awake passes the Inspector value, so an assigned one is kept.
    /// </summary>
    public void InitRenderer(Renderer renderer = null)
    {
        Renderer = renderer;
        if (Renderer == null)
        {
            Renderer = this.GetComponentInChildren<SkinnedMeshRenderer>();
        }

        if (Renderer == null)
        {
            Renderer = this.GetComponentInChildren<Renderer>();
        }
    }

    void Awake()
    {
        InitRenderer(Renderer);
    }
}
