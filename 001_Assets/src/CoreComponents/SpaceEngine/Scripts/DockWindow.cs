/*
 * Builds small centred dialog windows of three kinds: a single OK button, OK plus Cancel, and a
 * two-column grid of options. Each Open method packs its arguments into a data object tagged with
 * a DockWindowType, registers DrawDockWindow through UIBaseInternal.AddWindow and returns the
 * window id. Each time the window is drawn, DrawDockWindow gets that object back, picks a branch
 * by Type and casts to the matching data class, so a Type paired with the wrong class draws no
 * dialog content. A button or an option runs its handler first and then closes the window by id.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;

public class DockWindow
{
    /// <summary>
    /// Type is the only field DrawDockWindow reads before it casts, so it must match the concrete
    /// subclass that the Open method created.
    /// </summary>
    public class DockBaseData
    {
        public DockWindowType Type;
    }

    public class DockWindowData : DockBaseData
    {
        public Action DrawHandler;
        public int Width;
        public int Height;

        public string OkText;
        public Action OkHandler;
    }

    public class DockOkCancelWindowData : DockBaseData
    {
        public Action DrawHandler;
        public int Width;
        public int Height;

        public string OkText;
        public Action OkHandler;
        public string CancelText;
        public Action CancelHandler;
    }

    public class DockOptionWindowData : DockBaseData
    {
        public Action DrawHandler;
        public int Width;
        public int Height;

        public string[] OptionArray;
        /// <summary>
        /// -1 starts the grid with nothing selected, so the first click on any option counts as a
        /// change.
        /// </summary>
        public int SelectIndex = -1;
        public Action<int> SelectHandler;
        public Action CancelHandler;

        public Vector2 ScrollPos;
    }
    
    /// <summary>
    /// Receives the id returned by AddWindow and the data object stored with it. The caller's
    /// DrawHandler runs before the buttons, so the buttons are drawn over its content.
    /// </summary>
    public static void DrawDockWindow(int id, object news)
    {
        var baseData = news as DockBaseData;

        if (baseData != null)
        {
            if (baseData.Type == DockWindowType.Ok)
            {
                var data = news as DockWindowData;
                
                if (data != null)
                {
                    App.WindowHelpers.WindowBlockBackground(id, data.OkHandler);

                    if (data.DrawHandler != null)
                    {
                        data.DrawHandler();
                    }

                    // The 150x35 button is centred horizontally and its top sits 65 px above the
                    // bottom edge; a 400x300 window gives the rect (125, 235, 150, 35).
                    if (UnityEngine.GUI.Button(new Rect(data.Width / 2.0f - 75.0f, data.Height - 35 - 30, 150.0f, 35.0f), data.OkText))
                    {
                        if (data.OkHandler != null)
                        {
                            data.OkHandler();
                        }
                        UIBaseInternal.CloseWindow(id);
                    }
                }
            }
        }

        if (baseData != null && baseData.Type == DockWindowType.OkCancel)
        {
            var data = news as DockOkCancelWindowData;
                
            if (data != null)
            {
                App.WindowHelpers.WindowBlockBackground(id, data.CancelHandler);

                if (data.DrawHandler != null)
                {
                    data.DrawHandler();
                }

                // OK sits 20 px left of centre and Cancel 20 px right of it, leaving a 40 px gap;
                // for width 400 they start at x 30 and x 220.
                if (UnityEngine.GUI.Button(new Rect(data.Width / 2.0f - 150.0f - 20.0f, data.Height - 35 - 30, 150.0f, 35.0f), data.OkText))
                {
                    if (data.OkHandler != null)
                    {
                        data.OkHandler();
                    }
                    UIBaseInternal.CloseWindow(id);
                }

                if (UnityEngine.GUI.Button(new Rect(data.Width / 2.0f + 20.0f, data.Height - 35 - 30, 150.0f, 35.0f), data.CancelText))
                {
                    if (data.CancelHandler != null)
                    {
                        data.CancelHandler();
                    }
                    UIBaseInternal.CloseWindow(id);
                }
            }
        }
        else if (baseData != null && baseData.Type == DockWindowType.Options)
        {
            var data = news as DockOptionWindowData;
                
            if (data != null)
            {
                if (data.DrawHandler != null)
                {
                    data.DrawHandler();
                }

                // The list area is inset 30 px on each side, starts 130 px down and is 170 px
                // shorter than the window, so 400x300 gives (30, 130, 340, 130).
                UnityEngine.GUILayout.BeginArea(new Rect(30.0f, 130.0f, data.Width - 60, data.Height - 50 - 80 - 40));
                data.ScrollPos = UnityEngine.GUILayout.BeginScrollView(data.ScrollPos);

                var temp = UnityEngine.GUILayout.SelectionGrid(data.SelectIndex, data.OptionArray, 2, UnityEngine.GUILayout.ExpandHeight(true));
                // SelectionGrid returns the stored index until a cell is clicked. A different
                // value therefore means a pick: it is saved, passed to SelectHandler, and the
                // window closes.
                if (temp != data.SelectIndex)
                {
                    data.SelectIndex = temp;
                    data.SelectHandler(data.SelectIndex);
                    UIBaseInternal.CloseWindow(id);
                }

                UnityEngine.GUILayout.EndScrollView();
                UnityEngine.GUILayout.EndArea();
            }
        }
        
        UIBaseInternal.WindowRenderTooltip();
        // Called last so that controls drawn above get mouse events first and the rest of the
        // window acts as the drag handle.
        UnityEngine.GUI.DragWindow();
    }
    
    public static int OpenDockOkWindow(string title, int width, int height, Action handler, string okText, Action okHandler)
    {
        var data = new DockWindowData
        {
            Type = DockWindowType.Ok,
            DrawHandler = handler,
            Width = width,
            Height = height,
            OkText = okText,
            OkHandler = okHandler
        };

        // The rect comes from WindowHelpers.CenteredRect with the same width and height that
        // DrawDockWindow uses to place the buttons.
        return UIBaseInternal.AddWindow(DrawDockWindow, App.WindowHelpers.CenteredRect(width, height), title, data, null);
    }

    public static int OpenDockOptionWindow(string title, int width, int height, Action drawHandler, string[] optionsArray, Action<int> selectHandler, Action cancelHandler)
    {
        var data = new DockOptionWindowData
        {
            Type = DockWindowType.Options,
            DrawHandler = drawHandler,
            Width = width,
            Height = height,
            OptionArray = optionsArray,
            SelectHandler = selectHandler,
            CancelHandler = cancelHandler
        };

        return UIBaseInternal.AddWindow(DrawDockWindow, App.WindowHelpers.CenteredRect(width, height), title, data, null);
    }

    public static int OpenDockOkCancelWindow(string title, int width, int height, Action drawHandler, string okText, Action okHander, string cancelText, Action cancelHander)
    {
        var data = new DockOkCancelWindowData
        {
            Type = DockWindowType.OkCancel,
            DrawHandler = drawHandler,
            Width = width,
            Height = height,
            OkText = okText,
            OkHandler = okHander,
            CancelText = cancelText,
            CancelHandler = cancelHander
        };

        return UIBaseInternal.AddWindow(DrawDockWindow, App.WindowHelpers.CenteredRect(width, height), title, data, null);
    }
}
