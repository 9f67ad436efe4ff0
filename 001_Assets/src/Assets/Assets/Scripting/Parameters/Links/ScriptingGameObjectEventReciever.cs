/*
 * Forwards Unity's per-object messages to C# events: lifecycle, frame updates, mouse clicks,
 * trigger callbacks and collision callbacks. Other code can subscribe to a GameObject's callbacks
 * without writing its own component. Each handler checks its event for null before invoking it, so
 * a message with no subscribers does nothing. Collider and Collision arguments are passed through
 * unchanged.
 */
using System;
using MoonSharp.Interpreter;
using UnityEngine;

class ScriptingGameObjectEventReciever : MonoBehaviour
{
    /// <summary>
    /// When this component is added at runtime to an active GameObject, Awake runs inside the
    /// AddComponent call, so handlers attached afterwards never receive it.
    /// </summary>
    public event Action OnAwake = default;
    public void Awake()
    {
        if (OnAwake != default)
        {
            OnAwake();
        }
    }
    /// <summary>
    /// Start runs before the component's first Update, so handlers attached right after
    /// AddComponent still receive it.
    /// </summary>
    public event Action OnStart = default;
    public void Start()
    {
        if (OnStart != default)
        {
            OnStart();
        }
    }

    /// <summary>
    /// The Event suffix is needed because an event cannot share the name of the OnEnable message
    /// method.
    /// </summary>
    public event Action OnEnableEvent = default;
    public void OnEnable()
    {
        if (OnEnableEvent != default)
        {
            OnEnableEvent();
        }
    }

    public event Action OnDisableEvent = default;
    public void OnDisable()
    {
        if (OnDisableEvent != default)
        {
            OnDisableEvent();
        }
    }

    public event Action OnFixedUpdate = default;
    /// <summary>
    /// Runs on the physics timestep, so it may fire several times or not at all in one rendered
    /// frame.
    /// </summary>
    public void FixedUpdate()
    {
        if (OnFixedUpdate != default)
        {
            OnFixedUpdate();
        }
    }

    /// <summary>
    /// Fires after every Update of the frame has run.
    /// </summary>
    public event Action OnLateUpdate = default;
    public void LateUpdate()
    {
        if (OnLateUpdate != default)
        {
            OnLateUpdate();
        }
    }

    public event Action OnUpdate = default;
    public void Update()
    {
        if (OnUpdate != default)
        {
            OnUpdate();
        }
    }

    #region Interactions

    public event Action OnMouseDownEvent = default;
    /// <summary>
    /// Unity sends this only for clicks on a Collider attached to this GameObject.
    /// </summary>
    public void OnMouseDown()
    {
        if (OnMouseDownEvent != default)
        {
            OnMouseDownEvent();
        }
    }

    public event Action<Collider> OnTriggerEnterEvent = default;
    /// <summary>
    /// Trigger messages require one of the two colliders to be a trigger and a Rigidbody on at
    /// least one side.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (OnTriggerEnterEvent != default)
        {
            OnTriggerEnterEvent(other);
        }
    }

    public event Action<Collider> OnTriggerStayEvent = default;
    public void OnTriggerStay(Collider other)
    {
        if (OnTriggerStayEvent != default)
        {
            OnTriggerStayEvent(other);
        }
    }

    public event Action<Collider> OnTriggerExitEvent = default;
    public void OnTriggerExit(Collider other)
    {
        if (OnTriggerExitEvent != default)
        {
            OnTriggerExitEvent(other);
        }
    }

    public event Action<Collision> OnCollisionEnterEvent = default;
    public void OnCollisionEnter(Collision other)
    {
        if (OnCollisionEnterEvent != default)
        {
            OnCollisionEnterEvent(other);
        }
    }

    public event Action<Collision> OnCollisionStayEvent = default;
    public void OnCollisionStay(Collision other)
    {
        if (OnCollisionStayEvent != default)
        {
            OnCollisionStayEvent(other);
        }
    }

    public event Action<Collision> OnCollisionExitEvent = default;
    public void OnCollisionExit(Collision other)
    {
        if (OnCollisionExitEvent != default)
        {
            OnCollisionExitEvent(other);
        }
    }

    #endregion
}
