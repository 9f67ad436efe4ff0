// Part of the Unity engine stand-in: GUIUtility (hot and keyboard control ids) and FocusType.
namespace UnityEngine
{
    public enum FocusType { Keyboard = 1, Passive = 2 }

    public class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        public static int GetControlID(FocusType focus) { return GUI.NextControlId(); }
        public static int GetControlID(int hint, FocusType focus) { return GUI.NextControlId(); }
    }
}
