// Part of the Unity engine stand-in: IMGUI Event, EventType, EventModifiers (events are fed by UnityEngine.StandIn.GuiInput).
using System;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8,
        DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16
    }

    [Flags]
    public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }

    public sealed class Event
    {
        public static Event current { get; set; }

        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }

        public bool isMouse { get { var t = type; return t == EventType.MouseDown || t == EventType.MouseUp || t == EventType.MouseMove || t == EventType.MouseDrag || t == EventType.ContextClick; } }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        /// <summary>
        /// Any event type is marked used here, while Unity refuses Repaint and Layout events and
        /// logs an error instead.
        /// </summary>
        public void Use() { type = EventType.Used; }
    }
}
