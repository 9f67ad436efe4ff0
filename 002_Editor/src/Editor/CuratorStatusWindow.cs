/*
 * Lists the items returned by SubmissionService in an editor window and offers per-item actions
 * that open web pages. The menu entry fetches the items into a static array before it opens the
 * window, and every instance of the window shares that array. OnGUI draws a header row and one
 * scrolled row per item, and Refresh replaces the array. Items whose status equals the Pending
 * enum name also get View and Send to review buttons.
 */
using UnityEngine;
using UnityEditor;

public class CuratorStatusWindow : EditorWindow
{
    [MenuItem("Space/Items and Status")]
    public static void Init()
    {
        // The items are fetched before the window is shown, so the first draw already uses the
        // fetched list.
        _items = SubmissionService.GetItems();

        CuratorStatusWindow window = (CuratorStatusWindow)GetWindow(typeof(CuratorStatusWindow), false, "Space Status", true);

        window.Show();

        window.minSize = new Vector2(200, 100);
    }

    private Vector2 _scroll = Vector2.zero;
    /// <summary>
    /// It starts as an empty array rather than null, so the window shows an empty list until the
    /// first fetch.
    /// </summary>
    private static SubmissionService.CuratorItem[] _items = new SubmissionService.CuratorItem[0];

    public void OnGUI()
    {
        if (_items == null) return;
        EditorGUILayout.BeginHorizontal();
        GUILayout.Label("Items in account (" + _items.Length + ")", EditorStyles.helpBox, GUILayout.ExpandWidth(true));
        if (GUILayout.Button("Refresh", GUILayout.Width(60)))
        {
            _items = SubmissionService.GetItems();
        }
        EditorGUILayout.EndHorizontal();
        EditorGUILayout.BeginHorizontal();
        // These fixed widths match the widths in each item row below, which keeps the header
        // aligned with the columns.
        GUILayout.Label("ID", EditorStyles.boldLabel, GUILayout.Width(65));
        GUILayout.Label("Name", EditorStyles.boldLabel, GUILayout.ExpandWidth(true));
        GUILayout.Label("Developer", EditorStyles.boldLabel, GUILayout.Width(150));
        GUILayout.Label("Gold", EditorStyles.boldLabel, GUILayout.Width(50));
        GUILayout.Label("Silver", EditorStyles.boldLabel, GUILayout.Width(50));
        GUILayout.Label("Released", EditorStyles.boldLabel, GUILayout.Width(75));
        GUILayout.Label("Status", EditorStyles.boldLabel, GUILayout.Width(75));
        GUILayout.Label("Actions", EditorStyles.boldLabel, GUILayout.Width(150));
        
        EditorGUILayout.EndHorizontal();
        // The vertical scrollbar is always shown and the horizontal one is not forced.
        _scroll = GUILayout.BeginScrollView(_scroll, false, true);
        foreach (var item in _items)
        {
            CustomGUI.Splitter();
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label(item.id.ToString(), GUILayout.Width(65));
            GUILayout.Label(item.product_name ?? "", GUILayout.ExpandWidth(true));
            GUILayout.Label(item.developer ?? "", GUILayout.Width(150));
            // N0 formats with group separators and no decimals, for example 12345 as 12,345 under
            // an English culture.
            GUILayout.Label(item.gold.ToString("N0") ?? "", GUILayout.Width(50));
            GUILayout.Label(item.silver.ToString("N0") ?? "", GUILayout.Width(50));
            GUILayout.Label(item.released ? "Released" : "Draft", GUILayout.Width(75));
            GUILayout.Label(item.status ?? "", GUILayout.Width(75));
            GUILayout.BeginHorizontal(GUILayout.Width(150));
            if (GUILayout.Button("Curate", EditorStyles.miniButton))
            {
                Application.OpenURL(Constants.CuratorUrl);
            }
            // Status is a string, so it is compared with the enum value's name, and only pending
            // items get the preview and review buttons.
            if (item.status == SubmissionService.CuratorStatuses.Pending.ToString())
            {
                if (GUILayout.Button("View", EditorStyles.miniButton))
                {
                    Application.OpenURL("http://preview.platform.example/world/enter");
                }
                if (GUILayout.Button("Send to review", EditorStyles.miniButton))
                {
                    // The review page opens only after the user confirms this dialog.
                    if (EditorUtility.DisplayDialog("Send to review?", "Are you ready to push it to Live? Please make sure to view it yourself on the creator server first.", "Send to review", "Not yet"))
                    {
                        Application.OpenURL(Constants.CuratorUrl + "items/" + item.id + "/review");
                    }
                }
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            EditorGUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();
    }
}
