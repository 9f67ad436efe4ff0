// Stand-in for the outside library NPBehave: only the members the project calls, written from its callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NPBehave
{
    public class Clock
    {
        private readonly List<Action> updateObservers = new List<Action>();
        private readonly List<Action> pending = new List<Action>();

        public void AddUpdateObserver(Action action)
        {
            if (!updateObservers.Contains(action)) updateObservers.Add(action);
        }

        public void RemoveUpdateObserver(Action action)
        {
            updateObservers.Remove(action);
        }

        /// <summary>
        /// deltaTime is ignored in this stub and no timers exist here. NPBehave's Clock also
        /// advances its elapsed time and fires due timers in Update.
        /// </summary>
        public void Update(float deltaTime)
        {
            pending.Clear();
            pending.AddRange(updateObservers);
            foreach (Action action in pending)
                if (updateObservers.Contains(action)) action();
        }
    }

    public class Blackboard
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public void Set(string key, object value)
        {
            data[key] = value;
        }

        public T Get<T>(string key)
        {
            object value;
            // A stored value of another type gives default here, whereas NPBehave casts it and
            // throws.
            return data.TryGetValue(key, out value) && value is T ? (T)value : default(T);
        }
    }

    public class UnityContext : MonoBehaviour
    {
        private static UnityContext instance;
        private readonly Clock clock = new Clock();

        public static Clock GetClock()
        {
            if (instance == null)
                instance = new GameObject("~Context").AddComponent<UnityContext>();
            return instance.clock;
        }

        private void Update()
        {
            clock.Update(Time.deltaTime);
        }
    }

    public enum State { INACTIVE, ACTIVE, STOP_REQUESTED }

    public abstract class Node
    {
        protected Node(string name) { Name = name; }

        public string Name { get; private set; }
        public State CurrentState { get; private set; }
        public bool IsActive { get { return CurrentState == State.ACTIVE; } }
        public Root RootNode { get; protected set; }
        public Node ParentNode { get; private set; }
        public virtual Blackboard Blackboard { get { return RootNode.Blackboard; } }
        public virtual Clock Clock { get { return RootNode.Clock; } }

        internal void Attach(Node parent, Root root) { ParentNode = parent; RootNode = root; }

        public void Start()
        {
            CurrentState = State.ACTIVE;
            DoStart();
        }

        public void Stop()
        {
            if (!IsActive) return;
            CurrentState = State.STOP_REQUESTED;
            DoStop();
        }

        protected virtual void DoStart() { }
        protected virtual void DoStop() { }

        protected void Stopped(bool success)
        {
            CurrentState = State.INACTIVE;
            if (ParentNode != null) ParentNode.ChildStopped(this, success);
        }

        protected virtual void ChildStopped(Node child, bool succeeded) { }
    }

    public abstract class Task : Node
    {
        protected Task(string name) : base(name) { }
    }

    public class Root : Node
    {
        private readonly Blackboard blackboard;
        private readonly Clock clock;
        private readonly Node mainNode;

        public Root(Node mainNode) : this(new Blackboard(), UnityContext.GetClock(), mainNode) { }

        public Root(Blackboard blackboard, Clock clock, Node mainNode) : base("Root")
        {
            this.blackboard = blackboard;
            this.clock = clock;
            this.mainNode = mainNode;
            RootNode = this;
            mainNode.Attach(this, this);
        }

        public override Blackboard Blackboard { get { return blackboard; } }
        public override Clock Clock { get { return clock; } }

        protected override void DoStart() { mainNode.Start(); }
        protected override void DoStop() { if (mainNode.IsActive) mainNode.Stop(); else Stopped(false); }
        /// <summary>
        /// The root stops whenever its main node stops. NPBehave's Root instead restarts the main
        /// node on the next tick unless a stop was requested.
        /// </summary>
        protected override void ChildStopped(Node child, bool succeeded) { Stopped(succeeded); }
    }
}
