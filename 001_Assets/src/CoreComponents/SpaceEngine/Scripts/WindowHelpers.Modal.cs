using System;
using UnityEngine;

namespace App
{
    internal partial class WindowHelpers
    {
        // A modal IMGUI window: kept in front with the focus, so the windows behind take no input; Escape dismisses it
        // through onDismiss.
        internal static void WindowBlockBackground(int id, Action onDismiss)
        {
            // Keeps the window in front with the focus, so the windows behind it take no input.
            GUI.BringWindowToFront(id);
            GUI.FocusWindow(id);
            if (Event.current != null && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape)
            {
                // Escape is consumed so no other window or control reacts to it too. onDismiss
                // runs before the window closes.
                Event.current.Use();
                if (onDismiss != null)
                {
                    onDismiss();
                }
                UIBaseInternal.CloseWindow(id);
            }
        }

        internal static void MakeModal(int id, Action onDismiss) => WindowBlockBackground(id, onDismiss);
    }
}
