/*
 * Edits a QuestDesignerBaseInternal asset in an editor window built with IMGUI. ShowEditor stores
 * the quest and wraps it in a SerializedObject. OnGUI then draws the quest-level fields in a fixed
 * 400-pixel column. Beside that column it draws a scrolling canvas, where each step is a draggable
 * GUI.Window filled by DrawNodeWindow and joined to the step it leads to by a Bezier curve from
 * DrawNodeCurve. Step layout is read straight from _quest.Steps, while step edits go through
 * SerializedProperty objects that LoadCachedStep keeps in _cachedSteps. The end of every OnGUI
 * pass applies those edits to the asset and refreshes the serialized copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor;
using UnityEngine;

/// <summary>
/// Editor for conversation and quest editing. Uses Unity IMGUI.
/// </summary>
public class BranchedQuestWindow : EditorWindow
{
    /// <summary>
    /// Maps a key built from a step index and a field path to the SerializedProperty for that
    /// field, so repeated repaints skip FindProperty lookups. Init clears it, and OnGUI drops
    /// entries whose value is null.
    /// </summary>
    private readonly Dictionary<string, SerializedProperty> _cachedSteps = new Dictionary<string, SerializedProperty>();
    private QuestDesignerBaseInternal _quest;
    /// <summary>
    /// Serialized wrapper around _quest. Every edit made through a SerializedProperty lands here
    /// until ApplyModifiedProperties runs. OnGUI draws nothing while this is null.
    /// </summary>
    private SerializedObject _questSerialized;
    /// <summary>
    /// Index of the last step window that got a mouse event, or -1 before any. A Dialogue step's
    /// conversation editor is only drawn for the window whose index matches.
    /// </summary>
    private int _focusedWindow = -1;
    protected int SelectedNode;

    private bool _mbStillHeldLeft;
    private bool _mbStillHeldRight;

    /// <summary>
    /// Scroll offset of the step canvas. BeginScrollView returns it each frame, and IsInScrollArea
    /// subtracts it to turn canvas positions into view positions.
    /// </summary>
    private Vector2 Scroll;
    /// <summary>
    /// Visible area of the canvas used to cull step windows. While it equals default(Rect), OnGUI
    /// draws every step.
    /// </summary>
    private Rect _scrollArea;

    /// <summary>
    /// GetWindow returns the open BranchedQuestWindow if there is one and creates one otherwise.
    /// Opening another quest therefore reuses the window and replaces its quest and
    /// SerializedObject.
    /// </summary>
    public static void ShowEditor(QuestDesignerBaseInternal quest)
    {
        BranchedQuestWindow window = GetWindow<BranchedQuestWindow>();
        window._quest = quest;
        window._questSerialized = new SerializedObject(window._quest);

        window.Init();
    }

    /// <summary>
    /// Clears cached properties, because they belong to whichever SerializedObject was current when
    /// they were looked up.
    /// </summary>
    public void Init()
    {
        _cachedSteps.Clear();
    }

    private static Rect windowRect;
    private static bool windowRectChanged;

    private bool HorizResizer (Rect r, bool right = true, float detectionRange = 8)
    {
        detectionRange *= 0.5f;

        Rect rect = r;
        if (right) {
            rect.xMin = rect.xMax - detectionRange;
            rect.xMax += detectionRange;
        } else {
            rect.xMax = rect.xMin + detectionRange;
            rect.xMin -= detectionRange;
        }

        Event current = Event.current;

        EditorGUIUtility.AddCursorRect (rect, MouseCursor.ResizeHorizontal);

        if (current.type == EventType.MouseUp) {
            _mbStillHeldLeft = false;
            _mbStillHeldRight = false;
        }

        if (current.mousePosition.x > rect.xMin && current.mousePosition.x < rect.xMax && current.type == EventType.MouseDrag && current.button == 0 || _mbStillHeldLeft || _mbStillHeldRight) {
            if (right && !_mbStillHeldLeft) {
                r.xMin = current.mousePosition.x + current.delta.x;
                Repaint ();
                _mbStillHeldRight = true;
                return true;
            } else if (!right && !_mbStillHeldRight) {
                r.xMax = current.mousePosition.x + current.delta.x;
                Repaint ();
                _mbStillHeldLeft = true;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Draws the whole window in order: purge null cache entries, toolbar with the title, left
    /// column of quest fields, splitter, then the step canvas. The step windows are drawn between
    /// BeginWindows and EndWindows inside the scroll view.
    /// </summary>
    private void OnGUI ()
    {
        if (_questSerialized == null) {
            return;
        }
        
        // Removing from a dictionary while it is being enumerated throws, so each pass removes one
        // null entry, breaks out of the foreach, and starts again until a full pass finds none.
        bool invalidEntryFound = true;
        while (invalidEntryFound) {
            invalidEntryFound = false;
            foreach (KeyValuePair<string, SerializedProperty> prop in _cachedSteps) {
                if (prop.Value == null) {
                    invalidEntryFound = true;
                    _cachedSteps.Remove(prop.Key);
                    break;
                }
            }
        }

        GUILayout.BeginHorizontal(EditorStyles.toolbar);
        GUILayout.Label(_quest.QuestTitle, EditorStyles.miniLabel);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();

        GUILayout.Space(10);

        // Quest-level fields are edited through FindProperty on the serialized object, not through
        // the cache, which only holds step fields.
        GUILayout.BeginVertical(GUILayout.Width(400));

        GUILayout.Space(5);

        EditorGUILayout.LabelField("Quest Name");
        EditorGUILayout.PropertyField(_questSerialized.FindProperty("QuestTitle"), GUIContent.none, true);
        EditorGUILayout.LabelField("Description");
        EditorGUILayout.PropertyField(_questSerialized.FindProperty("QuestDescription"), GUIContent.none, true);
        EditorGUILayout.PropertyField(_questSerialized.FindProperty("Type"), true);
        
        GUILayout.BeginHorizontal();
        EditorGUILayout.PropertyField(_questSerialized.FindProperty("QuestID"), true);
        // The Reserve button shows only while QuestID is 0, and it stores whatever
        // SubmissionService.GetQuestID returns.
        if (_questSerialized.FindProperty("QuestID").intValue == 0 && GUILayout.Button("Reserve", GUILayout.Width(60))) {
            _questSerialized.FindProperty("QuestID").intValue = SubmissionService.GetQuestID();
        }
        GUILayout.EndHorizontal();
        
        // Achievement quests hide dependencies and reward. RewardValue is also hidden while
        // SuppressReward is ticked.
        if (_questSerialized.FindProperty("Type").intValue != (int) QuestDesignerBaseInternal.QuestType.Achievement) {
            EditorGUILayout.PropertyField(_questSerialized.FindProperty("QuestDependencyIDs"), true);
            EditorGUILayout.PropertyField(_questSerialized.FindProperty("SuppressReward"), new GUIContent("Suppress Reward and End Dialog"), true);
            if (!_questSerialized.FindProperty("SuppressReward").boolValue) {
                EditorGUILayout.PropertyField(_questSerialized.FindProperty("RewardValue"), new GUIContent("Reward ItemID"), true);
            }
        }
        EditorGUILayout.LabelField("Quest Steps");

        SerializedProperty stepsProp = _questSerialized.FindProperty("Steps");
        // On an empty array, setting arraySize to 1 creates the first step. Otherwise Unity's
        // InsertArrayElementAtIndex duplicates the element at that index, so the new last step
        // starts as a copy of the old last one. Its NextStepIndex is then reset to -1 (Auto).
        if (GUILayout.Button("Add Step")) {
            if (stepsProp.arraySize == 0) {
                stepsProp.arraySize = 1;
            } else {
                stepsProp.InsertArrayElementAtIndex(stepsProp.arraySize - 1);
            }
            SerializedProperty newProp = stepsProp.GetArrayElementAtIndex(stepsProp.arraySize - 1);
            newProp.FindPropertyRelative("NextStepIndex").intValue = -1;

            // Applying straight away puts the new step into _quest.Steps, which the canvas loop
            // below reads in this same frame.
            _questSerialized.ApplyModifiedProperties();
        }
        GUILayout.EndVertical();

        GUILayout.Space(5);

        CustomGUI.SplitterHoriz(1);

        // Both scrollbars are forced on. The content size comes from the two empty label fields
        // after EndWindows.
        Scroll = GUILayout.BeginScrollView(Scroll, true, true);

        // Track the largest step x and y on the canvas, starting from 100, to size the scrollable
        // content.
        float scrollMaxX = 100;
        float scrollMaxY = 100;

        BeginWindows();
        // The window id passed to GUI.Window is the step index i, and DrawNodeWindow relies on
        // that to find its step.
        for (int i = 0; _quest.Steps != null && i < _quest.Steps.Length; i++) {
            QuestDesignerStep ns = _quest.Steps[i];

            // A step narrower than 320 pixels gets a whole new rect at the canvas origin, 320 by
            // 300. The height is then replaced by the per-type value just below.
            if (ns.CanvasPosition.width < 320) {
                Debug.Log("Resetting Canvas Size");
                ns.CanvasPosition = new Rect(0, 0, 320, 300);
            }

            // Height is fixed by step type on every frame, so a saved height never survives. For
            // example, a Dialogue step is always 645 pixels tall and any type not listed here is
            // 325.
            if (ns.Type == QuestDesignerStep.StepType.Npc) {
                ns.CanvasPosition.height = 305;
            } else if (ns.Type == QuestDesignerStep.StepType.Activity) {
                ns.CanvasPosition.height = 365;
            } else if (ns.Type == QuestDesignerStep.StepType.BranchAdvanced) {
                ns.CanvasPosition.height = 475;
            } else if (ns.Type == QuestDesignerStep.StepType.Counter) {
                ns.CanvasPosition.height = 365;
            } else if (ns.Type == QuestDesignerStep.StepType.SubQuest) {
                ns.CanvasPosition.height = 285;
            } else if (ns.Type == QuestDesignerStep.StepType.Dialogue) {
                ns.CanvasPosition.height = 645;
            } else {
                ns.CanvasPosition.height = 325;
            }

            windowRect = ns.CanvasPosition;
            windowRectChanged = true;

            if (windowRect.x > scrollMaxX) {
                scrollMaxX = windowRect.x;
            }

            if (windowRect.y > scrollMaxY) {
                scrollMaxY = windowRect.y;
            }

            //only render windows that are in the Scroll area to increase performance.
            if (_scrollArea == default(Rect) || IsInScrollArea(ns.CanvasPosition)) {
                // GUI.Window returns the rect after any drag this frame, and storing it back moves
                // the step. The title reads "Unnamed Step (3)" for an unnamed step at index 3.
                ns.CanvasPosition = GUI.Window(i, ns.CanvasPosition, DrawNodeWindow, (string.IsNullOrEmpty(ns.Name) ? "Unnamed Step" : ns.Name) + " (" + i + ")");
            }

            // Curves follow the same index scheme as the Next Step popup. A BranchAdvanced step
            // with options draws one curve per option whose target is a real step. Otherwise -1
            // (Auto) links to step i + 1 if one exists, and another index below Steps.Length links
            // to that step. A value equal to Steps.Length is "End" and draws nothing.
            if (ns.Type == QuestDesignerStep.StepType.BranchAdvanced && ns.BranchOptions != null && ns.BranchOptions.Length > 0) {
                for (int j = 0; j < ns.BranchOptions.Length; j++) {
                    QuestBranchOption opt = ns.BranchOptions[j];
                    if (opt.NextStepIndex != -1 && opt.NextStepIndex < _quest.Steps.Length) {
                        DrawNodeCurve(ns.CanvasPosition, _quest.Steps[opt.NextStepIndex].CanvasPosition);
                    }
                }
            } else if (ns.NextStepIndex == -1) {
                if (i < _quest.Steps.Length - 1) {
                    DrawNodeCurve(ns.CanvasPosition, _quest.Steps[i + 1].CanvasPosition);
                }
            } else if (ns.NextStepIndex < _quest.Steps.Length) {
                DrawNodeCurve(ns.CanvasPosition, _quest.Steps[ns.NextStepIndex].CanvasPosition);
            }
        }

        EndWindows();

        // Empty labels pad the scroll content past the furthest step. A step at x = 900 gives a
        // content width of 1250, which leaves room for the window itself.
        EditorGUILayout.LabelField("", GUILayout.Width(scrollMaxX + 350));
        EditorGUILayout.LabelField("", GUILayout.Height(scrollMaxY + 420));

        GUILayout.EndScrollView();

        GUILayout.EndHorizontal();

        // Pushes this frame's serialized edits into the asset, then Update reloads the
        // SerializedObject so the next frame starts from the asset's current data, including
        // direct changes such as CanvasPosition.
        _questSerialized.ApplyModifiedProperties();
        _questSerialized.Update();
    }

    /// <summary>
    /// Shifts the step rect by the scroll offset into view coordinates, then checks it against
    /// _scrollArea.
    /// </summary>
    private bool IsInScrollArea (Rect item)
    {
        Rect translatedRect = new Rect(item);
        translatedRect.x -= Scroll.x;
        translatedRect.y -= Scroll.y;

        // Only the four corners are tested, so a rect counts as visible when at least one corner
        // lies inside the area. A rect with a corner at (10, 10) after the shift is inside an area
        // starting at (0, 0).
        if (_scrollArea.Contains(new Vector2(translatedRect.xMax, translatedRect.yMax)) || 
            _scrollArea.Contains(new Vector2(translatedRect.xMax, translatedRect.yMin)) ||
            _scrollArea.Contains(new Vector2(translatedRect.xMin, translatedRect.yMax)) ||
            _scrollArea.Contains(new Vector2(translatedRect.xMin, translatedRect.yMin))
        ) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Keys are "id___field", for example "2___Name" for step 2. A miss walks Steps[id] to the
    /// relative field. Null results are returned but never cached, so the lookup is retried on the
    /// next call.
    /// </summary>
    private SerializedProperty LoadCachedStep (int id, string key)
    {
        string fieldId = id + "___" + key;
        if (_cachedSteps.ContainsKey(fieldId)) {
            return _cachedSteps[fieldId];
        }
        SerializedProperty sp = _questSerialized.FindProperty("Steps").GetArrayElementAtIndex(id).FindPropertyRelative(key);
        if (sp != null) {
            _cachedSteps[fieldId] = sp;
        }
        return sp;
    }

    /// <summary>
    /// The "c" prefix keeps these keys apart from the first overload's keys. getFunc runs only on a
    /// cache miss, so later calls with the same key return the first result and ignore their
    /// delegate.
    /// </summary>
    private SerializedProperty LoadCachedStep (int id, string key, Func<SerializedProperty> getFunc)
    {
        string fieldId = "c" + id + "___" + key;
        if (_cachedSteps.ContainsKey(fieldId)) {
            return _cachedSteps[fieldId];
        }
        SerializedProperty sp = getFunc.Invoke();
        if (sp != null) {
            _cachedSteps[fieldId] = sp;
        }

        return sp;
    }

    /// <summary>
    /// Fills step window `id` with its editing controls. Every field goes through LoadCachedStep,
    /// except the branch options. The switch on the step's type picks the extra fields each kind
    /// shows.
    /// </summary>
    private void DrawNodeWindow (int id)
    {
        Event current = Event.current;
        // Any mouse activity inside this window makes it the focused one, which decides which
        // Dialogue step shows its full editor.
        if (current.type == EventType.MouseDown || current.type == EventType.MouseUp || current.type == EventType.MouseDrag || current.type == EventType.MouseMove) {
            _focusedWindow = id;
        }
        QuestDesignerStep step = _quest.Steps[id];

        if (_questSerialized == null) {
            GUILayout.Label("Missing serialized object?");
            return;
        }

        SerializedProperty stepsProp = _questSerialized.FindProperty("Steps");
        if (stepsProp == null) {
            GUILayout.Label("Missing Steps!");
            return;
        }

        GUILayout.BeginHorizontal("Box");
        // The move and delete buttons are disabled for step 0. Together with the forced type
        // below, this keeps step 0 fixed as the opening Npc step.
        GUI.enabled = id > 0;
        // ▲ appears only from index 2 up, so no step can be moved into slot 0.
        if (id > 1 && GUILayout.Button("▲")) {
            stepsProp.MoveArrayElement(id, id - 1);
        }
        if (id < stepsProp.arraySize - 1 && GUILayout.Button("▼")) {
            stepsProp.MoveArrayElement(id, id + 1);
        }

        // Whether or not deletion is confirmed, the horizontal group is closed and the method
        // returns. This keeps the layout balanced and stops the rest of the window from reading a
        // step array that may just have shrunk.
        if (GUILayout.Button("Delete")) {
            if (EditorUtility.DisplayDialog("Delete this element?", "Are you sure you want to delete this quest element?", "Delete", "Cancel")) {
                stepsProp.DeleteArrayElementAtIndex(id);
            }

            GUILayout.EndHorizontal();
            return;
        }

        GUI.enabled = true;

        // Adds a step at the end in the same way as the Add Step button in OnGUI, and applies at
        // once.
        if (GUILayout.Button("Add")) {
            if (stepsProp.arraySize == 0) {
                stepsProp.arraySize = 1;
            } else {
                stepsProp.InsertArrayElementAtIndex(stepsProp.arraySize - 1);
            }
            SerializedProperty newProp = stepsProp.GetArrayElementAtIndex(stepsProp.arraySize - 1);
            newProp.FindPropertyRelative("NextStepIndex").intValue = -1;

            _questSerialized.ApplyModifiedProperties();
        }
        GUILayout.EndHorizontal();

        // Step 0 is written straight onto the object as Npc every frame, and its type shows as a
        // plain label instead of an editable field.
        if (id == 0) {
            step.Type = QuestDesignerStep.StepType.Npc;
            EditorGUILayout.LabelField("Type: Npc");
        } else {
            EditorGUILayout.PropertyField(LoadCachedStep(id, "Type"), true);
        }
        QuestDesignerStep.StepType type = step.Type;

        EditorGUILayout.PropertyField(LoadCachedStep(id, "Name"), true);
        EditorGUILayout.PropertyField(LoadCachedStep(id, "Description"), new GUIContent(type == QuestDesignerStep.StepType.Npc ? "Dialogue" : "Description"), true);
        EditorGUILayout.PropertyField(LoadCachedStep(id, "Hint"), true);
        EditorGUILayout.PropertyField(LoadCachedStep(id, "SupressNavLine"), true);

        // Popup labels are "Auto", then "Name (index)" for each step, then "End". stepCounter is
        // incremented inside the Select lambda, so each step gets its own index.
        List<string> stepOptions = new List<string>();
        stepOptions.Add("Auto");
        int stepCounter = 0;
        stepOptions.AddRange(_quest.Steps.Select(s => s.Name + " (" + stepCounter++ + ")"));
        stepOptions.Add("End");

        if (type != QuestDesignerStep.StepType.BranchAdvanced) {
            SerializedProperty nextStepProperty = LoadCachedStep(id, "NextStepIndex");
            if (nextStepProperty != null) {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Next Step", EditorStyles.label);
                // The values are Enumerable.Range(-1, Length + 2), which line up with the labels.
                // With 3 steps the values are -1, 0, 1, 2, 3, so Auto is -1 and End is 3.
                int val = EditorGUILayout.IntPopup(nextStepProperty.intValue, stepOptions.ToArray(), Enumerable.Range(-1, _quest.Steps.Length + 2).ToArray());
                GUILayout.EndHorizontal();
                // The property is written only when the popup returns a different value.
                if (nextStepProperty.intValue != val) {
                    nextStepProperty.intValue = val;
                }
            }
        }

        switch (type) {
        case QuestDesignerStep.StepType.Dialogue:

            SerializedProperty dialogueData = LoadCachedStep(id, "Dialogue");
            // Nested dialogue fields use the delegate overload with path-like keys, so each is
            // found once relative to the Dialogue property and then served from the cache.
            SerializedProperty dialogueAgents = LoadCachedStep(id, "Dialogue/Agents", () => dialogueData.FindPropertyRelative("Agents"));
            SerializedProperty dialogueSteps = LoadCachedStep(id, "Dialogue/Steps", () => dialogueData.FindPropertyRelative("Steps"));

            SerializedProperty scrollPos = LoadCachedStep(id, "Dialogue/ScrollPos", () => dialogueData.FindPropertyRelative("ScrollPos"));
            if (_focusedWindow == id) { // only edit the dialogue when the window is focused.
                //Scroll
                Vector2 scroll;
                // If reading the stored scroll as a Vector2 throws InvalidCastException, the view
                // starts at zero instead.
                try {
                    scroll = scrollPos.vector2Value;
                } catch (InvalidCastException) {
                    scroll = Vector3.zero;
                }
                scrollPos.vector2Value = GUILayout.BeginScrollView(scroll, false, true);
                GUILayout.BeginVertical(GUILayout.Width(270));

                List<string> actorNames = new List<string>();

                //Actors choice
                GUILayout.BeginHorizontal("Box");
                EditorGUILayout.LabelField("Actors:", GUILayout.Width(70));
                GUILayout.FlexibleSpace();
                // Actors are removed from the end and capped at 10. Adding copies the last actor
                // in the same way steps are added.
                if (dialogueAgents.arraySize > 0 && GUILayout.Button("Delete Actor", GUILayout.Width(100))) {
                    dialogueAgents.DeleteArrayElementAtIndex(dialogueAgents.arraySize - 1);
                }
                if (dialogueAgents.arraySize < 10 && GUILayout.Button("Add Actor", GUILayout.Width(100))) {
                    if (dialogueAgents.arraySize == 0) {
                        dialogueAgents.arraySize = 1;
                    } else {
                        dialogueAgents.InsertArrayElementAtIndex(dialogueAgents.arraySize - 1);
                    }
                }

                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Space(8);
                GUILayout.BeginVertical();

                // The names gathered here, in array order, become the choices for each dialogue
                // line's Actor popup. A line's Agent value is therefore an index into this list.
                for (int i = 0; i < dialogueAgents.arraySize; i++) {
                    GUILayout.BeginVertical("Box");
                    int index = i;
                    SerializedProperty actor = LoadCachedStep(id, "agents" + i, () => dialogueAgents.GetArrayElementAtIndex(index));

                    // This call and the PropertyField below use the same key, so the second one is
                    // served from the cache.
                    actorNames.Add(LoadCachedStep(id, "agents" + i + "name", () => actor.FindPropertyRelative("Name")).stringValue);

                    EditorGUILayout.PropertyField(LoadCachedStep(id, "agents" + i + "name", () => actor.FindPropertyRelative("Name")), new GUIContent("Actor Name"), GUILayout.Width(274));
                    SerializedProperty isPlayerProp = LoadCachedStep(id, "agents" + i + "IsPlayer", () => actor.FindPropertyRelative("IsPlayer"));
                    EditorGUILayout.PropertyField(isPlayerProp, new GUIContent("Is Player"), GUILayout.Width(274));
                    if (isPlayerProp.boolValue) {
                        EditorGUILayout.PropertyField(LoadCachedStep(id, "agents" + i + "Object", () => actor.FindPropertyRelative("Object")), new GUIContent("Move to Location"), GUILayout.Width(274));
                    } else {
                        EditorGUILayout.PropertyField(LoadCachedStep(id, "agents" + i + "Object", () => actor.FindPropertyRelative("Object")), new GUIContent("NPC Object"), GUILayout.Width(274));
                    }

                    GUILayout.EndVertical();
                }

                GUILayout.EndVertical();
                GUILayout.EndHorizontal();


                //Dialogue
                GUILayout.BeginHorizontal("Box");
                EditorGUILayout.LabelField("Dialogues:", GUILayout.Width(70));
                GUILayout.FlexibleSpace();
                if (dialogueSteps.arraySize > 0 && GUILayout.Button("Delete Dialogue", GUILayout.Width(100))) {
                    dialogueSteps.DeleteArrayElementAtIndex(dialogueSteps.arraySize - 1);
                }
                // Dialogue lines are capped at 64, and this top Add Dialogue button and the one
                // below the list share that limit and logic.
                if (dialogueSteps.arraySize < 64 && GUILayout.Button("Add Dialogue", GUILayout.Width(100))) {
                    if (dialogueSteps.arraySize == 0) {
                        dialogueSteps.arraySize = 1;
                    } else {
                        dialogueSteps.InsertArrayElementAtIndex(dialogueSteps.arraySize - 1);
                    }
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Space(8);
                GUILayout.BeginVertical();

                for (int i = 0; i < dialogueSteps.arraySize; i++) {
                    GUILayout.BeginVertical("Box");
                    GUILayout.BeginHorizontal();
                    GUILayout.FlexibleSpace();
                    // Deleting line i closes its two open groups and stops the loop, so no later
                    // line is drawn from indices that have just shifted.
                    if (GUILayout.Button("X", GUILayout.Width(26))) {
                        dialogueSteps.DeleteArrayElementAtIndex(i);
                        GUILayout.EndHorizontal();
                        GUILayout.EndVertical();
                        break;
                    }
                    GUILayout.EndHorizontal();


                    int index = i;//fixes closure scoping issue
                    SerializedProperty actor = LoadCachedStep(id, "dialogue" + i, () => dialogueSteps.GetArrayElementAtIndex(index));
                    SerializedProperty agent = LoadCachedStep(id, "dialogue" + i + "Agent", () => actor.FindPropertyRelative("Agent"));

                    // The actor popup shows only when at least one actor exists, and Agent is
                    // otherwise left unchanged.
                    if (actorNames.Count > 0) {
                        agent.intValue = EditorGUILayout.Popup(new GUIContent("Actor"), agent.intValue, actorNames.Select(g => new GUIContent(g)).ToArray());
                    }

                    EditorGUILayout.PropertyField(LoadCachedStep(id, "dialogue" + i + "Text", () => actor.FindPropertyRelative("Text")), new GUIContent("Text"), GUILayout.Width(274));
                    // The open or closed state of Extra Options is stored in each line's
                    // serialized FoldoutSettings, so it is saved with the asset. The same cached
                    // property is read and then written.
                    bool foldoutSettings = LoadCachedStep(id, "dialogue" + i + "FoldoutSettings", () => actor.FindPropertyRelative("FoldoutSettings")).boolValue = EditorGUILayout.Foldout(LoadCachedStep(id, "dialogue" + i + "FoldoutSettings", () => actor.FindPropertyRelative("FoldoutSettings")).boolValue, "Extra Options");
                    if (foldoutSettings) {
                        EditorGUILayout.PropertyField(LoadCachedStep(id, "dialogue" + i + "OnBefore", () => actor.FindPropertyRelative("OnBefore")), new GUIContent("Before Dialogue"), GUILayout.Width(274));
                        EditorGUILayout.PropertyField(LoadCachedStep(id, "dialogue" + i + "OnAfter", () => actor.FindPropertyRelative("OnAfter")), new GUIContent("After Dialogue"), GUILayout.Width(274));
                        EditorGUILayout.PropertyField(LoadCachedStep(id, "dialogue" + i + "Clip", () => actor.FindPropertyRelative("Clip")), new GUIContent("Animation"), GUILayout.Width(274));
                        SerializedProperty waitForContinueProp = LoadCachedStep(id, "dialogue" + i + "WaitOnContinue", () => actor.FindPropertyRelative("WaitOnContinue"));
                        EditorGUILayout.PropertyField(waitForContinueProp, new GUIContent("Wait for Continue?"), GUILayout.Width(274));
                        // Wait Timeout can only be edited while Wait for Continue is off, and
                        // GUI.enabled is restored right after.
                        GUI.enabled = !waitForContinueProp.boolValue;
                        EditorGUILayout.PropertyField(LoadCachedStep(id, "dialogue" + i + "WaitTime", () => actor.FindPropertyRelative("WaitTime")), new GUIContent("Wait Timeout"), GUILayout.Width(274));
                        GUI.enabled = true;
                        EditorGUILayout.PropertyField(LoadCachedStep(id, "dialogue" + i + "CameraAngle", () => actor.FindPropertyRelative("CameraAngle")), new GUIContent("Camera Angle"), GUILayout.Width(274));
                        EditorGUILayout.PropertyField(LoadCachedStep(id, "dialogue" + i + "Audio", () => actor.FindPropertyRelative("Audio")), new GUIContent("Dialogue Audio"), GUILayout.Width(274));
                        EditorGUILayout.PropertyField(LoadCachedStep(id, "dialogue" + i + "LipSync", () => actor.FindPropertyRelative("LipSync")), new GUIContent("Use Lip Sync"), GUILayout.Width(274));
                    }

                    GUILayout.EndVertical();
                }

                GUILayout.EndVertical();
                GUILayout.EndHorizontal();

                //Add Dialogue button
                if (dialogueSteps.arraySize < 64 && GUILayout.Button("Add Dialogue", GUILayout.Width(100))) {
                    if (dialogueSteps.arraySize == 0) {
                        dialogueSteps.arraySize = 1;
                    } else {
                        dialogueSteps.InsertArrayElementAtIndex(dialogueSteps.arraySize - 1);
                    }
                }

                GUILayout.EndVertical();
                GUILayout.EndScrollView();
            } else {
                GUILayout.BeginVertical(GUILayout.Width(270));
                GUILayout.Label("Select window to edit conversations and agents");
                GUILayout.EndVertical();
            }
            break;
        case QuestDesignerStep.StepType.Activity:
            EditorGUILayout.PropertyField(LoadCachedStep(id, "Activity"), true);
            EditorGUILayout.PropertyField(LoadCachedStep(id, "Autoplay"), true);
            EditorGUILayout.PropertyField(LoadCachedStep(id, "DestinationNPC"), new GUIContent("Replay Discussion NPC"), true);
            EditorGUILayout.PropertyField(LoadCachedStep(id, "DestinationArea"), new GUIContent("Area Hint"), true);
            break;
        case QuestDesignerStep.StepType.BranchAdvanced:
            // Branch options replace the single Next Step popup, which is skipped for this type
            // further up.
            SerializedProperty branchOptions = LoadCachedStep(id, "BranchOptions");

            GUILayout.BeginHorizontal("Box");
            EditorGUILayout.LabelField("Branch Options:", GUILayout.Width(100));
            GUILayout.FlexibleSpace();
            if (branchOptions.arraySize > 0 && GUILayout.Button("Delete Option", GUILayout.Width(100))) {
                branchOptions.DeleteArrayElementAtIndex(branchOptions.arraySize - 1);
            }
            // Options are capped at 5 and added or removed at the end.
            if (branchOptions.arraySize < 5 && GUILayout.Button("Add Option", GUILayout.Width(100))) {
                if (branchOptions.arraySize == 0) {
                    branchOptions.arraySize = 1;
                } else {
                    branchOptions.InsertArrayElementAtIndex(branchOptions.arraySize - 1);
                }
            }
            GUILayout.EndHorizontal();

            for (int i = 0; i < branchOptions.arraySize; i++) {
                // Option fields are fetched straight from the array each frame instead of through
                // the cache.
                SerializedProperty opt = branchOptions.GetArrayElementAtIndex(i);

                // Labels count from 1, so the option at index 0 is shown as "Option[1] Name".
                EditorGUILayout.PropertyField(opt.FindPropertyRelative("OptionName"), new GUIContent("Option[" + (i + 1) + "] Name"), true);
                SerializedProperty optNextStep = opt.FindPropertyRelative("NextStepIndex");

                if (optNextStep != null) {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Jump Step", EditorStyles.label);
                    // Uses the same Auto, step and End value scheme as the Next Step popup.
                    int val = EditorGUILayout.IntPopup(optNextStep.intValue, stepOptions.ToArray(), Enumerable.Range(-1, _quest.Steps.Length + 2).ToArray());
                    GUILayout.EndHorizontal();
                    if (optNextStep.intValue != val) {
                        optNextStep.intValue = val;
                    }
                }
            }

            EditorGUILayout.PropertyField(LoadCachedStep(id, "DestinationNPC"), true);
            break;
        case QuestDesignerStep.StepType.Npc:
            EditorGUILayout.PropertyField(LoadCachedStep(id, "DestinationNPC"), true);
            break;
        case QuestDesignerStep.StepType.InventoryItem:
            EditorGUILayout.PropertyField(LoadCachedStep(id, "DestinationNPC"), new GUIContent("Collectable Item"), true);
            EditorGUILayout.PropertyField(LoadCachedStep(id, "DestinationArea"), new GUIContent("Area Hint"), true);
            break;
        case QuestDesignerStep.StepType.Counter:
            EditorGUILayout.PropertyField(LoadCachedStep(id, "TypeLinkedValue"), new GUIContent("Number Required"), true);
            SerializedProperty counterId = LoadCachedStep(id, "Identifier");

            // Scans the loaded objects for counters on every repaint to build the quick picker.
            // Index 0 is "Custom", followed by each distinct CounterID.
            QuestCounterBaseInternal[] gameCounters = FindObjectsOfType<QuestCounterBaseInternal>();
            string[] options = new[] { "Custom" }.Concat(gameCounters.Select(c => c.CounterID).Distinct()).ToArray();
            int choice = 0;
            // If the stored ID matches none of the names, the picker stays on index 0. The Token
            // ID field below can still be edited freely.
            for (int i = 0; i < options.Length; i++) {
                if (options[i] == counterId.stringValue) {
                    choice = i;
                    break;
                }
            }

            // Picking another entry copies that entry's text into the Identifier.
            int newChoice = EditorGUILayout.Popup("Quick ID Picker", choice, options);
            if (choice != newChoice) {
                counterId.stringValue = options[newChoice];
            }

            EditorGUILayout.PropertyField(counterId, new GUIContent("Token ID"), true);
            EditorGUILayout.PropertyField(LoadCachedStep(id, "DestinationArea"), new GUIContent("Area Hint"), true);
            break;
        case QuestDesignerStep.StepType.Location:
            EditorGUILayout.PropertyField(LoadCachedStep(id, "DestinationArea"), new GUIContent("Area to Visit"), true);
            EditorGUILayout.PropertyField(LoadCachedStep(id, "DestinationDistance"), new GUIContent("Proximity (meters)"), true);
            break;
        case QuestDesignerStep.StepType.Proficiency:
            EditorGUILayout.PropertyField(LoadCachedStep(id, "TypeLinkedValue"), new GUIContent("ItemID"), true);
            break;
        case QuestDesignerStep.StepType.SubQuest:
            EditorGUILayout.PropertyField(LoadCachedStep(id, "TypeLinkedValue"), new GUIContent("Subquest ID"), true);
            break;
        case QuestDesignerStep.StepType.Trigger:

            break;
        case QuestDesignerStep.StepType.Collider:

            break;
        case QuestDesignerStep.StepType.Teleport:

            break;
        case QuestDesignerStep.StepType.CameraPath:

            break;
        }

        // Called last, so the controls above take mouse events before the whole window area starts
        // a drag.
        GUI.DragWindow();
    }

    /// <summary>
    /// Draws a link from the middle of the start window's right edge to the middle of the end
    /// window's left edge.
    /// </summary>
    private void DrawNodeCurve (Rect start, Rect end)
    {
        Vector3 startPos = new Vector3(start.x + start.width, start.y + start.height / 2, 0);
        Vector3 endPos = new Vector3(end.x, end.y + end.height / 2, 0);

        // Tangents stick out 50 pixels horizontally, so the curve leaves to the right and enters
        // from the left.
        Vector3 startTan = startPos + Vector3.right * 50;
        Vector3 endTan = endPos + Vector3.left * 50;
        Color shadowCol = new Color(0, 0, 0, 0.06f);
        // Three faint black passes with widths 5, 10 and 15 and alpha 0.06 make a soft shadow
        // under the 2-pixel line.
        for (int i = 0; i < 3; i++) {// Draw a shadow
            Handles.DrawBezier(startPos, endPos, startTan, endTan, shadowCol, null, (i + 1) * 5);
        }
        Handles.DrawBezier(startPos, endPos, startTan, endTan, Color.black, null, 2);
    }
}
