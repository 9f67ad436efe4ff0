// Part of the Unity engine stand-in: GUILayoutUtility and the automatic layout. In the Layout event every GUILayout call records an
// entry in its group; at the end of that event each root (an area, a window, or the screen) is split up: a vertical group stacks its
// entries (20px a line unless a height is given) at full width; a horizontal group gives fixed widths first and splits the rest
// evenly. In the events after it the same calls, in the same order, get back those rects.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUILayoutUtility
    {
        internal const float LineHeight = 20f, Spacing = 2f;

        internal sealed class Entry
        {
            public bool group, horizontal, flexible, isSpace, root;
            public float fixedW = -1, fixedH = -1, naturalW, naturalH, space;
            public bool expandW = true, expandH;
            public Rect rect;
            public List<Entry> children;
            public int cursor;
        }

        sealed class Context
        {
            public readonly Stack<Entry> stack = new Stack<Entry>();
            public Rect screen;
        }

        static readonly List<Entry> s_Roots = new List<Entry>();
        static int s_RootCursor;
        static readonly Stack<Context> s_Contexts = new Stack<Context>();
        static Context s_Ctx = new Context();
        static bool s_Layout;
        static Rect s_LastRect;

        /// <summary>
        /// With no current event the call counts as a Layout pass, whereas Unity raises an
        /// ArgumentException when GUI functions run outside OnGUI.
        /// </summary>
        static bool IsLayout { get { return Event.current == null || Event.current.type == EventType.Layout; } }

        internal static void BeginEvent()
        {
            s_Layout = IsLayout;
            if (s_Layout) s_Roots.Clear();
            s_RootCursor = 0;
            s_Contexts.Clear();
            s_Ctx = new Context { screen = new Rect(0, 0, Screen.width, Screen.height) };
        }

        internal static void EndEvent()
        {
            if (s_Layout)
                foreach (var r in s_Roots) { Measure(r); Place(r, r.rect); }
        }

        internal static void BeginWindow(Rect content)
        {
            s_Contexts.Push(s_Ctx);
            s_Ctx = new Context { screen = content };
        }

        internal static void EndWindow() { s_Ctx = s_Contexts.Count > 0 ? s_Contexts.Pop() : new Context(); }

        static Entry NewRoot(Rect rect)
        {
            Entry root;
            if (s_Layout)
            {
                root = new Entry { group = true, root = true, rect = rect, children = new List<Entry>() };
                s_Roots.Add(root);
            }
            else
            {
                root = s_RootCursor < s_Roots.Count ? s_Roots[s_RootCursor] : new Entry { group = true, root = true, rect = rect, children = new List<Entry>() };
                s_RootCursor++;
                root.cursor = 0;
            }
            return root;
        }

        static Entry Current
        {
            get
            {
                if (s_Ctx.stack.Count == 0) s_Ctx.stack.Push(NewRoot(s_Ctx.screen));
                return s_Ctx.stack.Peek();
            }
        }

        static void Apply(Entry e, GUILayoutOption[] options)
        {
            if (options == null) return;
            foreach (var o in options)
            {
                if (o == null) continue;
                switch (o.kind)
                {
                    case GUILayoutOption.Kind.Width: e.fixedW = o.value; break;
                    case GUILayoutOption.Kind.Height: e.fixedH = o.value; break;
                    case GUILayoutOption.Kind.ExpandWidth: e.expandW = o.value != 0; break;
                    case GUILayoutOption.Kind.ExpandHeight: e.expandH = o.value != 0; break;
                }
            }
        }

        // The next entry of the current group: made in the Layout event, taken back in the others.
        static Entry Next(bool group, bool horizontal, float naturalW, float naturalH, GUILayoutOption[] options)
        {
            var parent = Current;
            Entry e;
            if (s_Layout)
            {
                e = new Entry { group = group, horizontal = horizontal, naturalW = naturalW, naturalH = naturalH };
                if (group) e.children = new List<Entry>();
                Apply(e, options);
                parent.children.Add(e);
            }
            else if (parent.cursor < parent.children.Count && parent.children[parent.cursor].group == group)
            {
                e = parent.children[parent.cursor++];
                e.cursor = 0;
            }
            else
            {
                // A call that does not match the Layout pass gets a new entry with no error,
                // placed at the parent's origin at its natural size. Unity instead throws an
                // ArgumentException for a mismatched group or for a control past the end of its
                // group.
                parent.cursor++;
                e = new Entry { group = group, horizontal = horizontal, children = group ? new List<Entry>() : null, rect = new Rect(parent.rect.x, parent.rect.y, naturalW, naturalH) };
            }
            return e;
        }

        internal static Rect DoRect(float naturalW, float naturalH, GUILayoutOption[] options)
        {
            var e = Next(false, false, naturalW, naturalH, options);
            s_LastRect = s_Layout ? new Rect(0, 0, 1, 1) : e.rect;
            return s_LastRect;
        }

        internal static void DoSpace(float pixels, bool flexible)
        {
            var e = Next(false, false, 0, 0, null);
            if (s_Layout) { e.isSpace = true; e.space = pixels; e.flexible = flexible; }
        }

        internal static void BeginGroup(bool horizontal, GUILayoutOption[] options)
        {
            var e = Next(true, horizontal, 0, 0, options);
            s_Ctx.stack.Push(e);
        }

        internal static void EndGroup()
        {
            if (s_Ctx.stack.Count > 0 && !s_Ctx.stack.Peek().root) s_LastRect = s_Ctx.stack.Pop().rect;
        }

        internal static void BeginArea(Rect rect)
        {
            GUI.PushClip(rect.position);
            s_Ctx.stack.Push(NewRoot(new Rect(0, 0, rect.width, rect.height)));
        }

        internal static void EndArea()
        {
            while (s_Ctx.stack.Count > 0 && !s_Ctx.stack.Pop().root) { }
            GUI.PopClip();
        }

        static void Measure(Entry e)
        {
            if (!e.group)
            {
                if (e.isSpace) { e.naturalW = e.naturalH = e.space; return; }
                if (e.fixedW >= 0) e.naturalW = e.fixedW;
                if (e.fixedH >= 0) e.naturalH = e.fixedH;
                return;
            }
            float w = 0, h = 0;
            foreach (var c in e.children)
            {
                Measure(c);
                if (e.horizontal) { w += c.naturalW + Spacing; h = Mathf.Max(h, c.isSpace ? 0 : c.naturalH); }
                else { h += c.naturalH + Spacing; w = Mathf.Max(w, c.isSpace ? 0 : c.naturalW); }
            }
            if (e.children.Count > 0) { if (e.horizontal) w -= Spacing; else h -= Spacing; }
            e.naturalW = e.fixedW >= 0 ? e.fixedW : w;
            e.naturalH = e.fixedH >= 0 ? e.fixedH : h;
        }

        static void Place(Entry e, Rect rect)
        {
            e.rect = rect;
            if (!e.group) return;
            var kids = e.children;
            if (e.horizontal)
            {
                float fixedSum = 0; int flex = 0;
                foreach (var c in kids)
                {
                    if (c.isSpace && !c.flexible) fixedSum += c.space;
                    else if (c.fixedW >= 0) fixedSum += c.fixedW;
                    else if (!c.isSpace && !c.expandW) fixedSum += c.naturalW;
                    else flex++;
                }
                float share = flex > 0 ? Mathf.Max(0, (rect.width - fixedSum - Spacing * (kids.Count - 1)) / flex) : 0;
                float x = rect.x;
                foreach (var c in kids)
                {
                    float w = c.isSpace ? (c.flexible ? share : c.space) : c.fixedW >= 0 ? c.fixedW : !c.expandW ? c.naturalW : share;
                    float h = c.isSpace ? 0 : c.fixedH >= 0 ? c.fixedH : c.expandH || c.group ? Mathf.Max(c.naturalH, rect.height) : c.naturalH;
                    Place(c, new Rect(x, rect.y, w, h));
                    x += w + Spacing;
                }
            }
            else
            {
                float fixedSum = 0; int flex = 0;
                foreach (var c in kids)
                {
                    if (c.isSpace && c.flexible) flex++;
                    else fixedSum += c.naturalH;
                }
                float share = flex > 0 ? Mathf.Max(0, (rect.height - fixedSum - Spacing * (kids.Count - 1)) / flex) : 0;
                float y = rect.y;
                foreach (var c in kids)
                {
                    float h = c.isSpace ? (c.flexible ? share : c.space) : c.naturalH;
                    float w = c.isSpace ? 0 : c.fixedW >= 0 ? c.fixedW : c.expandW ? rect.width : Mathf.Min(c.naturalW, rect.width);
                    Place(c, new Rect(rect.x, y, w, h));
                    y += h + Spacing;
                }
            }
        }

        internal static float TextWidth(GUIContent content, GUIStyle style)
        {
            return (style ?? GUI.skin.label).CalcSize(content).x + 8f;
        }

        public static Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight)
        {
            // Here maxWidth only decides whether the rect expands: the width is not capped at it,
            // and the height is fixed at minHeight with maxHeight ignored. Unity keeps the rect
            // between the given minimum and maximum.
            var opts = maxWidth > minWidth ? new[] { GUILayout.ExpandWidth(true), GUILayout.Height(minHeight) } : new[] { GUILayout.Width(minWidth), GUILayout.Height(minHeight) };
            return DoRect(minWidth, minHeight, opts);
        }

        public static Rect GetRect(float width, float height) { return DoRect(width, height, new[] { GUILayout.Width(width), GUILayout.Height(height) }); }
        public static Rect GetLastRect() { return s_LastRect; }
    }
}
