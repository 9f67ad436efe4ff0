/*
 * Forms the root object a Lua script uses to reach the engine. Each API area is a facade built on
 * first access from a reference to this script, and each facade is kept after that. Logging,
 * resources, queued events and Lua execution are passed on to the shared
 * ScriptingRuntimeBaseInternal held in runtime. Time values come straight from Unity's frame
 * clock. Members marked MoonSharpHidden are left out of what MoonSharp exposes to Lua, so they can
 * only be reached from C#.
 */
using TeldeVik.Scripting.Client;
using TeldeVik.Scripting.Library;
using TeldeVik.Scripting.Network;
using TeldeVik.Scripting.Runtime;
using UnityEngine;

namespace TeldeVik.Scripting.Scene
{
    public class SScript
    {
        /// <summary>
        /// This must be set before any member that uses it is called; the facades reach the runtime
        /// through this field as well.
        /// </summary>
        [MoonSharp.Interpreter.MoonSharpHidden]
        internal ScriptingRuntimeBaseInternal runtime;

        private SHost _host;
        private SPhysics _physics;
        private SCameraManager _camera;
        private SPersistence _persistence;
        private SPostFX _postFX;
        private SAudioAnalyser _audioAnalyser;
        private SMath _math;
        private SString _string;
        private SInput _input;
        private SUI _ui;
        private SDialogues _dialogues;
        private SShared _shared;
        private STween _tween;
        private SNetwork _network;

        /// <summary>
        /// Every script gets the same process-wide executor instance.
        /// </summary>
        [MoonSharp.Interpreter.MoonSharpHidden]
        internal WorldPermissionExecutor WorldExecutor
        {
            get { return WorldPermissionExecutor.Instance; }
        }

        /// <summary>
        /// Lazy creation: ?? builds the facade only while the field is null and stores it, so later
        /// reads return that same object.
        /// </summary>
        public SHost Host { get { return _host ?? (_host = new SHost(this)); } }
        public SPhysics Physics { get { return _physics ?? (_physics = new SPhysics(this)); } }
        public SCameraManager Camera { get { return _camera ?? (_camera = new SCameraManager(this)); } }
        public SPersistence Persistence { get { return _persistence ?? (_persistence = new SPersistence(this)); } }
        public SPostFX PostFX { get { return _postFX ?? (_postFX = new SPostFX(this)); } }
        public SAudioAnalyser AudioAnalyser { get { return _audioAnalyser ?? (_audioAnalyser = new SAudioAnalyser(this)); } }
        public SMath Math { get { return _math ?? (_math = new SMath(this)); } }
        public SString String { get { return _string ?? (_string = new SString(this)); } }
        public SInput Input { get { return _input ?? (_input = new SInput(this)); } }
        public SUI UI { get { return _ui ?? (_ui = new SUI(this)); } }
        public SDialogues Dialogues { get { return _dialogues ?? (_dialogues = new SDialogues(this)); } }
        public SShared Shared { get { return _shared ?? (_shared = new SShared(this)); } }
        public STween Tween { get { return _tween ?? (_tween = new STween(this)); } }
        public SNetwork Network { get { return _network ?? (_network = new SNetwork(this)); } }

        /// <summary>
        /// Not cached; each read returns whatever the runtime holds at that moment.
        /// </summary>
        public SResource[] Resources
        {
            get { return runtime.Resources; }
        }

        /// <summary>
        /// Unity's time in seconds since the game started, read fresh on every access.
        /// </summary>
        public float Time
        {
            get { return UnityEngine.Time.time; }
        }

        public float DeltaTime
        {
            get { return UnityEngine.Time.deltaTime; }
        }

        public void Log(string s)
        {
            runtime.DebugScriptLog(s);
        }

        /// <summary>
        /// The action is queued as a Call instead of being run now, so it runs later, in the same
        /// order as other queued work.
        /// </summary>
        [MoonSharp.Interpreter.MoonSharpHidden]
        internal void AddEvent(System.Action action)
        {
            runtime.EnqueueAction(action, App.ActionKind.Call);
        }

        [MoonSharp.Interpreter.MoonSharpHidden]
        internal void _execLua(string lua)
        {
            runtime.CurrentScript.DoString(lua);
        }
    }
}
