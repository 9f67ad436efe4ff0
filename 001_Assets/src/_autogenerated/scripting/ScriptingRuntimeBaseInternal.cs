/*
 * Runs player-written Lua for a Unity object through a MoonSharp interpreter and connects it to
 * the engine and the network. Start can first wait for the local player and the network, then
 * calls StartExecution. StartExecution registers the interop types, builds the engine, attaches
 * globals and runs the library texts followed by ScriptContents as one chunk. After that, later
 * work enters Lua in three ways: actions queued and drained in Update, Lua coroutines resumed by a
 * Unity coroutine each frame, or direct InvokeMethodNow calls. Each entry first resets the
 * instruction counter of the attached debugger. Script network sends share one 15-slot timestamp
 * ring that limits their rate, and incoming "UserScript" and "UserScript2" messages are raised as
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using App;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Debugging;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Serialization.Json;
using TeldeVik.Scripting;
using TeldeVik.Scripting.Client;
using TeldeVik.Scripting.Library;
using TeldeVik.Scripting.Scene;
using UnityEngine;
using UnityEngine.Profiling;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;
using TeldeVik.Scripting.Components;
using TeldeVik.Scripting.Network;
using TeldeVik.Scripting.Player;
using TeldeVik.Scripting.Types;
using Component = UnityEngine.Component;
using Coroutine = MoonSharp.Interpreter.Coroutine;
using GameObject = UnityEngine.GameObject;
using Object = UnityEngine.Object;
using Script = MoonSharp.Interpreter.Script;
using SScript = TeldeVik.Scripting.Scene.SScript;
using Time = UnityEngine.Time;

/// <summary>
/// This script will run a lua file on Start.
/// </summary>
public partial class ScriptingRuntimeBaseInternal : BaseScript
{
    /// <summary>
    /// A buffer of actions for execution the next time the Lua engine runs.
    /// </summary>
    private readonly Queue<QueuedAction> _queuedActions = new Queue<QueuedAction>();

    /// <summary>
    /// Attached as the engine's debugger in StartExecution. Its MaxCycles comes from
    /// MaxScriptExecutionsPerTick, ResetForExecution resets its counter before every entry into
    /// Lua, and its LastSourceRef supplies the location in every logged script error.
    /// </summary>
    private readonly CycleLimitDebugger _limitInstructions = new CycleLimitDebugger();

    /// <summary>
    /// Set true at the start of StartExecution and false by Disable or by an unexpected exception
    /// in Update. Update, InvokeMethodNow and the coroutine runner do nothing while it is false.
    /// </summary>
    public bool Running { get; private set; }

    [Header("Source Code")]
    [TextArea(5, 60)] public string ScriptContents;

    [HideInInspector]
    public TextAsset ScriptFile;

    [Tooltip("The maximum number of script calls that can occur per frame. Use coroutines to run something across multiple frames.")]
    [Range(0, 150000)]
    public int MaxScriptExecutionsPerTick = 5000;

    [Tooltip("Indicates how arrays should be indexed. Defaults to Lua Standard (Index from 1).")]
    public IndexingMode Index = IndexingMode.LuaStandard;

    /// <summary>
    /// Each asset's text is joined ahead of ScriptContents in array order and run in a single
    /// DoString call. All of them therefore share one chunk and one set of globals, and a syntax
    /// error in any one stops the whole run.
    /// </summary>
    public TextAsset[] ScriptLibraries;

    [Header("Execution Options")]
    [Tooltip("This script will hold execution until the player has arrived in the scene. Scripts which do setup (i.e. procedural content) may want to execute straight away.")]
    public bool WaitForPlayer;

    [Tooltip("This script will hold execution until the player has arrived and the scene is connected to the network server.")]
    public bool WaitForNetwork;

    [Header("Unity Interfaces")]
    public SResource[] Resources; // Encapsulates all resources srequired by the script - ie: AudioClip[] audioClips

    /// <summary>
    /// ExecuteEvent fires every entry whose Name matches, so duplicate names all fire and an
    /// unknown name fires nothing.
    /// </summary>
    public SUnityEvent[] Events;

    public SGameObjectReference[] ObjectReferences;

    /// <summary>
    /// Null until StartExecution runs. Anything that looks up globals or source code through it
    /// depends on StartExecution having run first.
    /// </summary>
    protected Script Engine;
    /// <summary>
    /// Static, so it is shared by every runtime. ResetForExecution sets it to this object's name
    /// before each entry into Lua, so it names whichever runtime entered Lua most recently.
    /// </summary>
    internal static string CurrentlyRunningScriptName { get; private set; }
    internal static string CurrentlyRunningScriptOwner { get; private set; }
    internal Script CurrentScript => Engine;

    /// <summary>
    /// Created in the constructor with its runtime pointing back here. The same instance is exposed
    /// to Lua as the global "Space", is the host given to every resource, and carries out
    /// CallExecLua through _execLua.
    /// </summary>
    protected SScript ScriptContext;
    /// <summary>
    /// Set to ScriptCoroutine before each coroutine resume and cleared to 0 at the start of each
    /// Update that runs.
    /// </summary>
    private ActionKind _lastActionType;

    /// <summary>
    /// Builds the context in the constructor so it already exists before Awake, Start or any
    /// resource needs it.
    /// </summary>
    public ScriptingRuntimeBaseInternal()
    {
        ScriptContext = new SScript() { runtime = this };
    }

    /// <summary>
    /// Does not run the action. Actions run first-in first-out in the next Update while Running is
    /// true. Pending ones are dropped whenever the component is enabled or disabled.
    /// </summary>
    internal void EnqueueAction(Action action, ActionKind type)
    {
        _queuedActions.Enqueue(new QueuedAction()
            {TheAction = action,ActionType = type});
    }

    /// <summary>
    /// Uses a Unity coroutine on this component, so the delay is scaled game time and Disable's
    /// StopAllCoroutines cancels it before anything is queued. Once the delay passes, the action
    /// goes through the normal queue and runs in a later Update.
    /// </summary>
    internal void EnqueueActionDelayed(Action action, ActionKind type, float delay)
    {
        StartCoroutine(DelayedQueue(action, type, delay));
    }

    IEnumerator DelayedQueue(Action action, ActionKind type, float delay)
    {
        yield return new WaitForSeconds(delay);
        EnqueueAction(action, type);
    }

    /// <summary>
    /// Static and logs only to the Unity console, unlike ReportFault, which can also show a system
    /// message in the UI.
    /// </summary>
    internal static void LogError(string error)
    {
        Debug.LogError($"SCRIPT ERROR: {error}");
    }

    /// <summary>
    /// EnqueueAction still accepts actions while the component is disabled. Clearing here and in
    /// OnDisable discards anything queued across a disable/enable cycle.
    /// </summary>
    void OnEnable()
    {
        _queuedActions?.Clear();
    }

    private void OnDisable()
    {
        _queuedActions?.Clear();
    }

    /// <summary>
    /// Subscribes in Awake, before Start's waits, so OnRecieveMessage can receive messages early.
    /// An override that skips base.Awake loses this subscription.
    /// </summary>
    public virtual void Awake()
    {
        SubscribeToNetworkMessages();
    }

    /// <summary>
    /// Stopping all coroutines also ends a pending Start wait, any delayed enqueue, and every Lua
    /// coroutine runner. Queued actions stay in the queue but do not run while Running is false.
    /// </summary>
    public void Disable()
    {
        Running = false;
        StopAllCoroutines();
    }

    /// <summary>
    /// Setup must happen in this order: clamp the limit, register types, create the engine with its
    /// debugger, set the index offset, attach globals, host the resources, and only then run the
    /// Lua chunk.
    /// </summary>
    internal void StartExecution()
    {
        _limitInstructions.MaxCycles = Mathf.Clamp(MaxScriptExecutionsPerTick, 0, 50000);
        // Set before any Lua runs, because coroutines the chunk starts check Running before every
        // resume and would otherwise exit at once.
        Running = true; // Start throttling on frame updates

        // UserData is MoonSharp's static registry, so this policy and the registrations that
        // follow apply to every runtime in the process.
        UserData.RegistrationPolicy = InteropRegistrationPolicy.Default;

        Profiler.BeginSample("Lua Script (Setup: Type Registration)");
        // Register all relevant types going in
        RegisterTypes();
        Profiler.EndSample();

        Profiler.BeginSample("Lua Script (Setup: Create Engine)");
        // Create the lua script
        Engine = new Script(CoreModules.Basic | CoreModules.GlobalConsts | CoreModules.TableIterators |
                            CoreModules.Metatables | CoreModules.String | CoreModules.Table | CoreModules.Math |
                            CoreModules.Coroutine | CoreModules.Bit32 | CoreModules.Json);
        // The engine above loads only the listed core modules, so MoonSharp's io, OS and
        // load-method modules are not available to scripts.
        Engine.AttachDebugger(_limitInstructions);
        // Resets the counter after the debugger is attached and before DoString, so the top-level
        // chunk starts counting from zero.
        ResetForExecution();
        Profiler.EndSample();


        // Really shouldn't be here but need to apply this before constants get loaded for some reason. ???
        switch (Index)
        {
            // Legacy and CStandard give a CLRIndexOffset of 0 and LuaStandard gives -1, matching
            // the inspector's IndexingMode choice.
            case IndexingMode.Legacy:
            case IndexingMode.CStandard:
                Engine.CLRIndexOffset = 0;
                break;
            case IndexingMode.LuaStandard:
                Engine.CLRIndexOffset = -1;
                break;
        }

        // RegisterTypes has already run, so these CLR objects are wrapped through the registered
        // descriptors. Vector, Quaternion and Color are each a single instance shared by all Lua
        // code in this engine.
        Profiler.BeginSample("Lua Script (Setup: Attach globals)");
        // Attach all of the globals
        Engine.Globals["Space"] = ScriptContext;
        Engine.Globals["Vector"] = new SVector();
        Engine.Globals["Quaternion"] = new SQuaternion();
        Engine.Globals["Color"] = new SColor();
        Profiler.EndSample();


        // Add Externally defined resources (inspector editable)
        foreach (var resource in Resources)
        {
            // Done before the chunk runs, so library and script code can use resources whose host
            // is already set.
            resource.SetHost(ScriptContext);
        }


        // Only the script run is covered by this try. Errors are logged and not rethrown, and
        // Running stays true, so queued actions can still call whatever the chunk defined before
        // it failed.
        try
        {
            if (Application.isEditor)
            {
                Debug.Log("Environment setup, starting " + name);
            }


            string block = "";
            foreach (TextAsset asset in ScriptLibraries)
            {
                block += "\r\n" + asset;
            }

            block += "\r\n\r\n" + ScriptContents;

            Profiler.BeginSample("Lua Script (Execution");
            // Execute the lua code.
            DynValue rets = Engine.DoString(block);
            Profiler.EndSample();
        }
        catch (SyntaxErrorException se)
        {
            LogScriptException(se);
        }
        catch (ScriptRuntimeException re)
        {
            LogScriptException(re);
        }
        catch (TimeoutException te)
        {
            // A timeout is reported as a severe fault through ReportFault instead of as a script
            // exception, and with no object context.
            ReportFault("Execution of script went on too long, aborting.", true);
        }
    }

    /// <summary>
    /// Static, and called on every StartExecution. The array types are registered with an explicit
    /// IndexedUserDataDescriptor. IDictionary&lt;object, object&gt; is the same type carried as "v"
    /// in "UserScript" messages.
    /// </summary>
    private static void RegisterTypes()
    {
        IUserDataDescriptor scriptScene = UserData.RegisterType<SScript>();
        IUserDataDescriptor mathLibrary = UserData.RegisterType<SMath>();
        IUserDataDescriptor inputInput = UserData.RegisterType<SInput>();
        IUserDataDescriptor objectAvatar = UserData.RegisterType<SAvatar>();
        IUserDataDescriptor avatarArray = UserData.RegisterType<SAvatar[]>(new IndexedUserDataDescriptor(typeof(SAvatar[])));
        IUserDataDescriptor objectBase = UserData.RegisterType<SComponent>();
        IUserDataDescriptor objectGameObject = UserData.RegisterType<SGameObject>();
        IUserDataDescriptor objectGameObjectArray = UserData.RegisterType<SGameObject[]>(new IndexedUserDataDescriptor(typeof(SGameObject[])));
        IUserDataDescriptor playerInventory = UserData.RegisterType<SInventory>();
        IUserDataDescriptor playerInventoryItem = UserData.RegisterType<SInventoryItem>();
        IUserDataDescriptor playerInventoryItemArray = UserData.RegisterType<SInventoryItem[]>(new IndexedUserDataDescriptor(typeof(SInventoryItem[])));
        IUserDataDescriptor playerQuest = UserData.RegisterType<SQuests>();
        IUserDataDescriptor objectMaterial = UserData.RegisterType<SMaterial>();
        IUserDataDescriptor scriptPersistence = UserData.RegisterType<SPersistence>();
        IUserDataDescriptor typeQuaternion = UserData.RegisterType<SQuaternion>();
        IUserDataDescriptor typeColor = UserData.RegisterType<SColor>();
        IUserDataDescriptor sceneScene = UserData.RegisterType<SScene>();
        IUserDataDescriptor typeVector = UserData.RegisterType<SVector>();
        IUserDataDescriptor typeRay = UserData.RegisterType<SRay>();
        IUserDataDescriptor networkResourceArray = UserData.RegisterType<SResource[]>(new IndexedUserDataDescriptor(typeof(SResource[])));
        IUserDataDescriptor networkResource = UserData.RegisterType<SResource>();
        IUserDataDescriptor networkWebResponse = UserData.RegisterType<SWebResponse>();
        IUserDataDescriptor networkWebService = UserData.RegisterType<SWebService>();
        IUserDataDescriptor stringLibrary = UserData.RegisterType<SString>();
        IUserDataDescriptor clientTween = UserData.RegisterType<STween>();
        IUserDataDescriptor clientUI = UserData.RegisterType<SUI>();
        IUserDataDescriptor clientDialogues = UserData.RegisterType<SDialogues>();
        IUserDataDescriptor sceneCamera = UserData.RegisterType<SCameraManager>();
        IUserDataDescriptor clientShared = UserData.RegisterType<SShared>();
        IUserDataDescriptor scriptHost = UserData.RegisterType<SHost>();
        IUserDataDescriptor sceneEconomy = UserData.RegisterType<SEconomy>();
        IUserDataDescriptor clientChat = UserData.RegisterType<SChat>();
        IUserDataDescriptor gridClient = UserData.RegisterType<SNetwork>();
        IUserDataDescriptor objectNetworkEvent = UserData.RegisterType<SNetworkMessage>();
        IUserDataDescriptor objectEventPayload = UserData.RegisterType<IDictionary<object, object>>();
        IUserDataDescriptor avatarLight = UserData.RegisterType<SLight>();
        IUserDataDescriptor avatarAudioSource = UserData.RegisterType<SAudioSource>();
        IUserDataDescriptor avatarAnimator = UserData.RegisterType<SAnimator>();
        IUserDataDescriptor sceneCameraObject = UserData.RegisterType<SCamera>();
        IUserDataDescriptor avatarCollider = UserData.RegisterType<SCollider>();
        IUserDataDescriptor avatarNavMeshAgent = UserData.RegisterType<SNavMeshAgent>();
        IUserDataDescriptor objectParticleSystem = UserData.RegisterType<SParticleSystem>();
        IUserDataDescriptor objectRenderer = UserData.RegisterType<SRenderer>();
        IUserDataDescriptor avatarRigidBody = UserData.RegisterType<SRigidbody>();
        IUserDataDescriptor avatarCanvasText = UserData.RegisterType<SUIText>();
        IUserDataDescriptor avatarCanvasTextBox = UserData.RegisterType<SUIInputField>();
        IUserDataDescriptor avatarCanvas = UserData.RegisterType<SUICanvas>();
        IUserDataDescriptor avatarCanvasRawImage = UserData.RegisterType<SUIRawImage>();
        IUserDataDescriptor avatarCanvasImage = UserData.RegisterType<SUIImage>();
        IUserDataDescriptor avatarCanvasButton = UserData.RegisterType<SUIButton>();
        IUserDataDescriptor avatarCanvasToggle = UserData.RegisterType<SUIToggle>();
        IUserDataDescriptor avatarCanvasDropdown = UserData.RegisterType<SUIDropdown>();
        IUserDataDescriptor objectMeshFilter = UserData.RegisterType<SMeshRenderer>();
        IUserDataDescriptor objectRectTransform = UserData.RegisterType<SRectTransform>();
        IUserDataDescriptor objectSeat = UserData.RegisterType<SSeat>();
        IUserDataDescriptor objectSkinnedMesh = UserData.RegisterType<SSkinnedMeshRenderer>();
        IUserDataDescriptor objectBackgroundMusic = UserData.RegisterType<SSceneBackgroundMusic>();
        IUserDataDescriptor objectTerrain = UserData.RegisterType<STerrain>();
        IUserDataDescriptor objectClickable = UserData.RegisterType<SClickable>();
        IUserDataDescriptor objectBrowserSurface = UserData.RegisterType<SBrowserSurface>();
        IUserDataDescriptor objectModularVehicle = UserData.RegisterType<SModularVehicle>();
        IUserDataDescriptor objectLineRenderer = UserData.RegisterType<SLineRenderer>();
        IUserDataDescriptor objectTrailRenderer = UserData.RegisterType<STrailRenderer>();
        IUserDataDescriptor typePhysics = UserData.RegisterType<SPhysics>();
        IUserDataDescriptor typePhysicsHit = UserData.RegisterType<SPhysicsHit>();
        IUserDataDescriptor typePhysicsHitArray = UserData.RegisterType<SPhysicsHit[]>(new IndexedUserDataDescriptor(typeof(SPhysicsHit[])));
        IUserDataDescriptor scriptPostProcessing = UserData.RegisterType<SPostFX>();
        IUserDataDescriptor scriptAudioAnalyser = UserData.RegisterType<SAudioAnalyser>();
        IUserDataDescriptor objectEmbeddedVideo = UserData.RegisterType<SEmbeddedVideo>();
        IUserDataDescriptor objectAudioReactive = UserData.RegisterType<SAudioReactiveBase>();

    }

    internal string GetScriptLine(SourceRef sref)
    {
        if (sref == null)
        {
            return "Line Unknown - Source Ref Unavailible";
        }
        var sc = Engine.GetSourceCode(sref.SourceIdx);
        return
            $"Line {sref.FromLine}{((sref.FromLine != sref.ToLine) ? "-" + sref.ToLine : "")}: {sc.Lines[sref.FromLine]}{((sref.FromLine != sref.ToLine) ? "..." : "")}";
    }

    /// <summary>
    /// Writes two log entries: a readable message, using DecoratedMessage when present and Message
    /// otherwise, and then the exception itself, both tied to this gameObject. The location comes
    /// from the debugger's LastSourceRef, not from the exception.
    /// </summary>
    internal void LogScriptException(SyntaxErrorException see)
    {
        if (String.IsNullOrEmpty(see.DecoratedMessage))
        {
            Debug.LogError(
                $"Syntax error while executing script attached to {name}: {see.Message} possibly at {GetScriptLine(_limitInstructions.LastSourceRef)}",
                gameObject);
        }
        else
        {
            Debug.LogError(
                $"Syntax error while executing script attached to {name}: {see.DecoratedMessage} at {GetScriptLine(_limitInstructions.LastSourceRef)}",
                gameObject);
        }

        Debug.LogError(see, gameObject);
    }

    /// <summary>
    /// Same pattern as the syntax overload, for errors raised while the Lua code runs.
    /// </summary>
    internal void LogScriptException(ScriptRuntimeException see)
    {
        if (String.IsNullOrEmpty(see.DecoratedMessage))
        {
            Debug.LogError(
                $"Script error while executing script attached to {name}: {see.Message} possibly at {GetScriptLine(_limitInstructions.LastSourceRef)}",
                gameObject);
        }
        else
        {
            Debug.LogError(
                $"Script error while executing script attached to {name}: {see.DecoratedMessage} possibly at {GetScriptLine(_limitInstructions.LastSourceRef)}",
                gameObject);
        }

        Debug.LogError(see, gameObject);
    }

    /// <summary>
    /// Each call starts its own Unity coroutine that creates a fresh Lua coroutine from the given
    /// function.
    /// </summary>
    internal void ExecuteCoroutine(DynValue s)
    {
        StartCoroutine(RunScriptCoroutine(s));
    }

    /// <summary>
    /// The name is looked up in Engine.Globals at call time, so the chunk must already have defined
    /// that global.
    /// </summary>
    internal void ExecuteCoroutine(string s)
    {
        StartCoroutine(RunScriptCoroutine(Engine.Globals.Get(s)));
    }

    /// <summary>
    /// Searches from the root of the object's hierarchy and returns the first match in this order:
    /// an ObjectOwner's Owner, a synchronised object's channel PlayerID, then an avatar's AvatarID.
    /// Next it falls back to the local client ID if positive, and otherwise logs an error and
    /// returns -1.
    /// </summary>
    internal long FindObjectOwner(GameObject objectReference)
    {
        var owner = objectReference.transform.root.GetComponentInChildren<ObjectOwner>();
        if (owner != null)
        {
            return owner.Owner;
        }

        var sync = objectReference.transform.root.GetComponentInChildren<SynchronisedObjectBaseInternal>();
        if (sync != null)
        {
            return sync.Channel.PlayerID;
        }

        var avatar = objectReference.transform.root.GetComponentInChildren<AvatarComponentBaseInternal>();
        if (avatar != null)
        {
            return avatar.AvatarID;
        }

        if (NetworkBaseInternal.LocalClientID > 0)
        {
            return NetworkBaseInternal.LocalClientID;
        }

        Debug.LogError("Unable to find region owner?");
        return -1;
    }

    /// <summary>
    /// Called before every entry into Lua: the initial chunk, each coroutine resume, each queued
    /// action and InvokeMethodNow. Because of this, the debugger's counter starts from zero for
    /// each entry.
    /// </summary>
    private void ResetForExecution()
    {
        CurrentlyRunningScriptName = gameObject.name;
        _limitInstructions.ResetCounter();
    }

    /// <summary>
    /// Resumes the Lua coroutine once per loop. A numeric yield value becomes a wait in seconds,
    /// and anything else waits one frame. Running is checked before every resume.
    /// </summary>
    private IEnumerator RunScriptCoroutine(DynValue s)
    {
        Coroutine c = Engine.CreateCoroutine(s).Coroutine;

        var end = c.AsTypedEnumerable().GetEnumerator();

        // Set both on errors and when the coroutine finishes normally (state Dead). After the last
        // resume the loop still performs one wait before it exits.
        bool haveException = false;

        while (!haveException)
        {
            if (!Running)
            {
                yield break;
            }

            // -1 means the resume returned no number, so the loop waits a single frame.
            float time = -1;

            try
            {
                ResetForExecution();
                _lastActionType = ActionKind.ScriptCoroutine;
                DynValue v = c.Resume();
                if (v.Type == DataType.Number)
                {
                    time = (float) v.Number;
                }
                if (c.State == CoroutineState.Dead)
                {
                    haveException = true;
                }
            }
            catch (TimeoutException ex)
            {
                ScriptingRuntimeBaseInternal.ReportFault(
                    $"Execution of script went on too long ({name}), aborting.", true, this);
                haveException = true;
            }
            catch (SyntaxErrorException see)
            {
                LogScriptException(see);
                haveException = true;
            }
            catch (ScriptRuntimeException re)
            {
                LogScriptException(re);
                haveException = true;
            }

            // For example, coroutine.yield(0.5) waits half a second of scaled time, yield(0) still
            // goes through WaitForSeconds(0), and yield() or yield("x") waits one frame.
            if (time >= 0)
            {
                // Don't yield to a number when you're just doing something dumb like calling a function
                yield return new WaitForSeconds(time);
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Runs immediately, not through the queue. Names are compared with exact, case-sensitive
    /// string equality across the whole array.
    /// </summary>
    internal void ExecuteEvent(string s)
    {
        foreach (var ev in Events.Where(i => i.Name == s))
        {
            ev.Event.Invoke();
        }
    }

    /// <summary>
    /// Always logs, with problem as the log context. On non-production servers it also queues a UI
    /// system message, labelled FAULT when severe and ERROR otherwise.
    /// </summary>
    internal static void ReportFault(string s, bool severe = false, Object problem = null)
    {
        Debug.LogError($"SCRIPT FAULT: {s}", problem);
        if (!Session.ProductionServer)
        {
            UIBaseInternal.QueueSystemMessage((severe ? "SCRIPT FAULT: " : "SCRIPT ERROR: ") + s);
        }
    }

    internal void DebugScriptLog(string s)
    {
        Debug.Log($"SCRIPT: {s}");
    }

    /// <summary>
    /// Runs as a Unity coroutine. If ScriptContents is empty it returns at once and Running stays
    /// false, so queued actions never run for this object.
    /// </summary>
    internal IEnumerator Start()
    {
        if (!string.IsNullOrEmpty(ScriptContents))
        {
            Stopwatch sw = new Stopwatch();
            if (Application.isEditor)
            {
                Debug.Log($"Starting script execution on {name}");
            }

            // Wait for player
            if (WaitForPlayer || (WaitForNetwork && !WorldManager.allowPlayerSearch))
            {
                while (NetworkBaseInternal.LocalPlayer == null)
                {
                    yield return null;
                }
            }

            // Wait for network connection to avail
            if (WaitForNetwork && !WorldManager.allowPlayerSearch)
            {
                // The loop ends as soon as the client is connected. When not connected, it gives
                // up after 15 real seconds only if room properties are present, and keeps waiting
                // without a limit while they are missing. Real time is used, so time scale does
                // not affect this.
                float timeout = Time.realtimeSinceStartup;
                while (!NetworkBaseInternal.IsConnected && (!NetworkBaseInternal.HasRoomProperties ||
                                                        (timeout + 15) > Time.realtimeSinceStartup))
                {
                    yield return null;
                }
            }

            Profiler.BeginSample("Lua Script (Start) " + name);
            // The stopwatch times only StartExecution, not the waits above it, and its result is
            // logged only in the editor.
            sw.Start();
            StartExecution();
            sw.Stop();
            Profiler.EndSample();

            if (Application.isEditor)
            {
                Debug.Log($"Initial execution of {name} took {sw.Elapsed}");
            }

            sw = null;
        }
    }

    /// <summary>
    /// Calls the global synchronously, outside the queue, and returns the Lua result. It returns
    /// Nil without calling when not running. Lua exceptions are not caught here and reach the
    /// caller.
    /// </summary>
    internal DynValue InvokeMethodNow(string function, params object[] args)
    {
        if (!Running)
        {
            Debug.LogError("Cannot invoke method now, script is not running.");
            return DynValue.Nil;
        }

        ResetForExecution();
        return Engine.Call(Engine.Globals[function], args);
    }

    /// <summary>
    /// The loop rechecks Count, so actions queued by other actions in the same frame also run this
    /// frame. Syntax and runtime errors are logged and the next action continues.
    /// </summary>
    internal void Update()
    {
        if (Running)
        {
            _lastActionType = 0;
            while (_queuedActions.Count > 0)
            {
                try
                {
                    // Resets before each action, so every queued action starts from a fresh
                    // counter.
                    ResetForExecution();
                    QueuedAction item = _queuedActions.Dequeue();
                    item.TheAction();
                }
                catch (SyntaxErrorException see)
                {
                    LogScriptException(see);
                }
                catch (ScriptRuntimeException re)
                {
                    LogScriptException(re);
                }
                catch (Exception te)
                {
                    // Any other exception type, a TimeoutException included, stops the runtime and
                    // leaves the remaining actions queued.
                    Debug.LogError($"SCRIPT CRASH: {te}", gameObject);
                    Running = false;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// In the editor with allowPlayerSearch set it only warns and continues. Anywhere else it needs
    /// PlatformChecks.IsPremiumGrid(), or it reports a severe fault and drops the code. Accepted
    /// code runs later, in Update.
    /// </summary>
    public void CallExecLua(string lua)
    {
        if (Application.isEditor && WorldManager.allowPlayerSearch)
        {
            Debug.LogWarning("WARNING: Using CallExecLua - this will not work outside of private white label grids");
        }
        else if(!PlatformChecks.IsPremiumGrid())
        {
            ReportFault("Executing Lua is not allowed on public grids", true);
            return;
        }

        EnqueueAction(() =>
        {
            ScriptContext._execLua(lua);
        }, ActionKind.ExecLua);
    }

    /// <summary>
    /// The function name is resolved when the queued action runs, not when it is queued.
    /// </summary>
    public void CallScriptFunction(string function)
    {
        EnqueueAction(() =>
        {
            Engine.Call(Engine.Globals[function]);
        }, ActionKind.ScriptCommand);
    }

    /// <summary>
    /// The first event receives the raw dictionary from "UserScript" messages. The second receives
    /// a Table parsed from the JSON string of "UserScript2" messages.
    /// </summary>
    internal event Action<string, IDictionary<object, object>> OnRecieveNetworkMessage;
    internal event Action<string, Table> OnRecieveNetworkMessage2;
    /// <summary>
    /// The two message names are checked independently. base.OnRecieveMessage is always called,
    /// whatever the name. Presence of "k" and "v" is checked only for editor logging.
    /// </summary>
    public override void OnRecieveMessage(string messagename, IDictionary<object, object> message)
    {
        if (messagename == "UserScript")
        {
            if (Application.isEditor)
            {
                if (message.ContainsKey("k") && message.ContainsKey("v"))
                {
                    Debug.Log("Got userscript: " +
                              message["k"] + " / " +
                              string.Concat((message["v"] as IDictionary<object, object>).Select(
                                  i => $"{i.Key} => {i.Value}").ToArray()));
                }
                else
                {
                    Debug.LogWarning("Script message missing variables");
                }
            }

            if (OnRecieveNetworkMessage != null)
            {
                // The "as" casts give null when a value has a different type, so handlers can
                // receive a null key or payload.
                OnRecieveNetworkMessage(message["k"] as string, message["v"] as IDictionary<object, object>);
            }
        }

        if (messagename == "UserScript2")
        {
            if (Application.isEditor)
            {
                if (message.ContainsKey("k") && message.ContainsKey("v"))
                {
                    Debug.Log("Got userscript: " +
                              message["k"] + " / " +
                              message["v"]);
                }
                else
                {
                    Debug.LogWarning("Script message missing variables");
                }
            }

            if (OnRecieveNetworkMessage2 != null)
            {
                // The JSON is parsed only when a handler is attached, so runtimes without
                // subscribers never parse it.
                var table = JsonTableConverter.ParseString((string)message["v"]).Table;
                if (Application.isEditor)
                {
                    Debug.Log($"Table contains {table.Length} entries;");
                    foreach (var key in table.Keys)
                    {
                        Debug.Log($"{key} -> {table[key]}");
                    }
                }

                OnRecieveNetworkMessage2(message["k"] as string, table);
            }
        }

        base.OnRecieveMessage(messagename, message);
    }


    /// <summary>
    /// A ring of the last 15 send times, shared by both SendNetworkMessage overloads and
    /// SendNetworkProperty. It is created on first use, and slots still at zero are treated as
    /// empty.
    /// </summary>
    float[] _lastNetworkMessageTime;
    /// <summary>
    /// Only ever increases and is used modulo 15. For example, index 17 writes slot 2.
    /// </summary>
    int _lastNetworkMessageIDX;

    /// <summary>
    /// Counts ring slots stamped within the last second. If 13 or more are recent, the message is
    /// dropped and not stamped. Sent as "UserScript2", whose "v" receivers parse as JSON.
    /// </summary>
    internal void SendNetworkMessage(string key, string value)
    {
        if (_lastNetworkMessageTime == null)
        {
            _lastNetworkMessageTime = new float[15];
            _lastNetworkMessageIDX = 0;
        }

        int litter = 0;
        for (int j = 0; j < _lastNetworkMessageTime.Length; j++)
        {
            if (_lastNetworkMessageTime[j] > 0)
            {
                if (_lastNetworkMessageTime[j] + 1 > Time.realtimeSinceStartup)
                {
                    litter += 1;
                }
            }
        }

        if (litter > 12)
        {
            ReportFault("SendNetworkMessage attempt with key " + key +
                        " exceeded threshold of 12 messages per 1.0s. Message has been dropped.", false, null);
            return;
        }

        var message = new Dictionary<object, object>();
        message["k"] = key;
        message["v"] = value;

        SendMessageToAllClients("UserScript2", message, true, false);

        // Stamps only after sending. The index is reset near int.MaxValue so the post-increment
        // cannot overflow, and the modulo keeps slots in range after the reset.
        _lastNetworkMessageTime[_lastNetworkMessageIDX++ % _lastNetworkMessageTime.Length] = Time.realtimeSinceStartup;
        if (_lastNetworkMessageIDX > int.MaxValue - 100)
            _lastNetworkMessageIDX = 0;

        if (Application.isEditor)
        {
            Debug.Log("Sending userscript: " + key + " / " + value);
        }
    }

    /// <summary>
    /// Uses the same limiter and shared ring as the string overload, but sends the dictionary
    /// unparsed as a "UserScript" message.
    /// </summary>
    internal void SendNetworkMessage(string key, IDictionary<object, object> value)
    {
        if (_lastNetworkMessageTime == null)
        {
            _lastNetworkMessageTime = new float[15];
            _lastNetworkMessageIDX = 0;
        }

        int litter = 0;
        for (int j = 0; j < _lastNetworkMessageTime.Length; j++)
        {
            if (_lastNetworkMessageTime[j] > 0)
            {
                if (_lastNetworkMessageTime[j] + 1 > Time.realtimeSinceStartup)
                {
                    litter += 1;
                }
            }
        }

        if (litter > 12)
        {
            ReportFault("SendNetworkMessage attempt with key " + key +
                        " exceeded threshold of 12 messages per 1.0s. Message has been dropped.", false, null);
            return;
        }

        var message = new Dictionary<object, object>();
        message["k"] = key;
        message["v"] = value;

        SendMessageToAllClients("UserScript", message, true, false);

        _lastNetworkMessageTime[_lastNetworkMessageIDX++ % _lastNetworkMessageTime.Length] = Time.realtimeSinceStartup;
        if (_lastNetworkMessageIDX > int.MaxValue - 100)
            _lastNetworkMessageIDX = 0;

        if (Application.isEditor)
        {
            Debug.Log("Sending userscript: " + key + " / " + string.Concat(value.Select(
                i => $"{i.Key} => {i.Value}").ToArray()));
        }
    }


    /// <summary>
    /// Shares the send ring with messages but drops the write once more than 10 recent stamps
    /// exist. The key is stored as a room property with an "us_" prefix, so "score" becomes
    /// "us_score".
    /// </summary>
    internal void SendNetworkProperty(string key, string value)
    {
        if (_lastNetworkMessageTime == null)
        {
            _lastNetworkMessageTime = new float[15];
            _lastNetworkMessageIDX = 0;
        }

        int litter = 0;
        for (int j = 0; j < _lastNetworkMessageTime.Length; j++)
        {
            if (_lastNetworkMessageTime[j] > 0)
            {
                if (_lastNetworkMessageTime[j] + 1 > Time.realtimeSinceStartup)
                {
                    litter += 1;
                }
            }
        }

        if (litter > 10)
        {
            ReportFault("SetShardProperty attempt with key " + key +
                        " exceeded threshold of 12 messages per 1.0s. Message has been dropped.", false, null);
            return;
        }

        NetworkBaseInternal.SetRoomProperty(new VariableHashtable()
        {
            {"us_" + key, value}
        });

        _lastNetworkMessageTime[_lastNetworkMessageIDX++ % _lastNetworkMessageTime.Length] = Time.realtimeSinceStartup;
    }
}
