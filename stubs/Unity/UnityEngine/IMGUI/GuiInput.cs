// Part of the Unity engine stand-in (no Unity counterpart): feeds clicks and typed keys to IMGUI, and runs each OnGUI pass.
// RunPass(drawAll) runs drawAll once per queued event (each after a Layout event), then a Layout and a Repaint event;
// GUI.Drawn then holds what the Repaint drew. It installs itself as PlayMode.GuiRunner.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    public static class GuiInput
    {
        static readonly Queue<Event> s_Queue = new Queue<Event>();

        public static Vector2 MousePosition { get; private set; } = new Vector2(-1, -1);
        public static int Pending { get { return s_Queue.Count; } }

        [ModuleInitializer]
        internal static void Install() { PlayMode.GuiRunner = RunPass; }

        public static void Enqueue(Event e) { s_Queue.Enqueue(e); }

        public static void Click(Vector2 pos)
        {
            Enqueue(new Event { type = EventType.MouseDown, mousePosition = pos });
            Enqueue(new Event { type = EventType.MouseUp, mousePosition = pos });
        }

        static bool Clickable(string kind) { return kind == "Button" || kind == "Toggle" || kind == "Toolbar" || kind == "SelectionGrid"; }

        // Clicks the centre of the button (or toggle, toolbar or grid cell) with this label, as drawn in the last pass.
        public static bool ClickButton(string label)
        {
            var d = GUI.Drawn.Find(c => Clickable(c.Kind) && c.Text == label)
                ?? GUI.Drawn.Find(c => Clickable(c.Kind) && string.Equals(c.Text.Trim(), label.Trim(), StringComparison.OrdinalIgnoreCase));
            if (d == null) return false;
            Click(d.Rect.center);
            return true;
        }

        // Picks this option in the next popup drawn that offers it (EditorGUILayout.Popup/EnumPopup), as a pick from its menu.
        public static void Choose(string option) { Choice = option; }

        internal static string Choice;

        public static int Choose(string[] options, int selected)
        {
            int i = Choice == null ? -1 : Array.IndexOf(options, Choice);
            if (i < 0) return selected;
            Choice = null;
            return i;
        }

        public static void Type(string text)
        {
            foreach (char c in text ?? "")
            {
                if (c == '\n' || c == '\r') Key(KeyCode.Return);
                else if (c == '\b') Key(KeyCode.Backspace);
                else Enqueue(new Event { type = EventType.KeyDown, character = c });
            }
        }

        public static void Key(KeyCode key)
        {
            var e = new Event { type = EventType.KeyDown, keyCode = key };
            if (key == KeyCode.Return || key == KeyCode.KeypadEnter) e.character = '\n';
            else if (key == KeyCode.Tab) e.character = '\t';
            Enqueue(e);
        }

        static bool Field(string kind) { return kind == "TextField" || kind == "PasswordField" || kind == "TextArea"; }

        // Gives keyboard focus to the index-th text field (TextField, PasswordField or TextArea) drawn in the last pass.
        public static bool FocusField(int index)
        {
            var fields = GUI.Drawn.FindAll(c => Field(c.Kind));
            if (index < 0 || index >= fields.Count) return false;
            GUIUtility.keyboardControl = fields[index].Id;
            return true;
        }

        public static void RunPass(Action drawAll)
        {
            var events = s_Queue.ToArray();
            s_Queue.Clear();
            foreach (var e in events)
            {
                if (e.isMouse) MousePosition = e.mousePosition;
                Run(new Event { type = EventType.Layout, mousePosition = MousePosition }, drawAll);
                Run(e, drawAll);
            }
            Run(new Event { type = EventType.Layout, mousePosition = MousePosition }, drawAll);
            Run(new Event { type = EventType.Repaint, mousePosition = MousePosition }, drawAll);
        }

        static void Run(Event e, Action drawAll)
        {
            bool mouseUp = e.type == EventType.MouseUp;
            Event.current = e;
            GUI.BeginEvent();
            try { drawAll(); }
            finally
            {
                GUI.EndEvent();
                Event.current = null;
                if (mouseUp) GUIUtility.hotControl = 0;
            }
        }
    }
}
