using UnityEditor;
using UnityEngine;

namespace space.ValviVik
{
    [CustomEditor(typeof(VirtualGoodBundleBaseInternal), true)]
    public class VirtualGoodBundleEditorBaseInternal : Editor
    {
        public override void OnInspectorGUI()
        {
            serializedObject.Update();

            var bundle = target as VirtualGoodBundleBaseInternal;

            var gl = bundle.BundleGroups.Length;
            if (gl < 1) gl = 1;

            var groups = serializedObject.FindProperty(nameof(VirtualGoodBundleBaseInternal.BundleGroups));
            EditorGUILayout.LabelField("Total Groups", EditorStyles.boldLabel);
            EditorGUILayout.LabelField("Each bundle is built from one or more groups. Each group has its own independent logic indicating how items are given out.", EditorStyles.wordWrappedMiniLabel);
            gl = EditorGUILayout.IntSlider(new GUIContent("Number of Groups"), gl, 1, 20);
            if (gl < 1) gl = 1;
            while (gl != groups.arraySize)
            {
                if (gl < groups.arraySize)
                {
                    groups.DeleteArrayElementAtIndex(groups.arraySize - 1);
                }
                else
                {
                    if (groups.arraySize == 0) groups.arraySize = 1; else
                        groups.InsertArrayElementAtIndex(groups.arraySize - 1);
                }
            }

            EditorGUILayout.LabelField("Bundle Groups", EditorStyles.boldLabel);
            for (var i = 0; i < groups.arraySize; i++)
            {
                var element = groups.GetArrayElementAtIndex(i);
                var mode = (BundleMode)element.FindPropertyRelative(nameof(BundleGroup.Mode)).intValue;
                GUILayout.BeginHorizontal();
                GUILayout.Space(14);
                element.isExpanded = EditorGUILayout.Foldout(element.isExpanded, "Group " + (i + 1) + " (" + mode.ToString() + ")");
                GUILayout.FlexibleSpace();
                if (GUILayout.Button("X"))
                {
                    groups.DeleteArrayElementAtIndex(i);
                    GUILayout.EndHorizontal();
                    continue;
                }
                GUILayout.EndHorizontal();
                if (element.isExpanded)
                {
                    GUILayout.Space(3);
                    EditorGUI.indentLevel++;
                    var sp = EditorGUILayout.PropertyField(element.FindPropertyRelative(nameof(BundleGroup.Mode)));
                    if (mode == BundleMode.Standard)
                    {
                        EditorGUILayout.LabelField("Standard Mode will award items based on their probability. Potentially all items can be given out, or potentially no items; each is evaluated independently on a random number.", EditorStyles.wordWrappedMiniLabel);
                    }
                    if (mode == BundleMode.Collection)
                    {
                        EditorGUILayout.LabelField("Collection Mode will give out a set number of items; you can assign a 'Weight' to each item to increase the chance of that item being included.", EditorStyles.wordWrappedMiniLabel);
                    }
                    var items = element.FindPropertyRelative(nameof(BundleGroup.Items));
                    var il = items.arraySize;
                    if (il < 1) il = 1;
                    var mv = element.FindPropertyRelative(nameof(BundleGroup.ModeValue));
                    if (element.FindPropertyRelative(nameof(BundleGroup.Mode)).intValue == 0)
                    {
                        var vp = EditorGUILayout.PropertyField(mv, new GUIContent("Max Probability"));
                        EditorGUILayout.LabelField("Max Probability: if this is zero, all items will be given out (always), if it is higher than 0, then the chance of recieving an individual item will be the Probability divided by Max Probability.", EditorStyles.helpBox);
                    }
                    else
                    {
                        mv.intValue = EditorGUILayout.IntSlider(new GUIContent("# of items to reward"), mv.intValue, il > 0 ? 1 : 0, il);
                    }
                    il = EditorGUILayout.IntSlider(new GUIContent("Items in Bundle"), il, 1, 250);
                    if (il < 0) il = 0;
                    while (il != items.arraySize)
                    {
                        if (il < items.arraySize)
                        {
                            items.DeleteArrayElementAtIndex(items.arraySize - 1);
                        }
                        else
                        {
                            if (items.arraySize == 0) items.arraySize = 1; else
                                items.InsertArrayElementAtIndex(items.arraySize - 1);
                        }
                    }
                    for (var ii = 0; ii < items.arraySize; ii++)
                    {
                        var ie = items.GetArrayElementAtIndex(ii);
                        GUILayout.BeginHorizontal();
                        GUILayout.Space(25);
                        ie.isExpanded = EditorGUILayout.Foldout(ie.isExpanded, "Item " + (ii + 1) + " (" +
                            ie.FindPropertyRelative(nameof(BundleItem.ItemID)).intValue.ToString() + ")");
                        GUILayout.FlexibleSpace();
                        if (GUILayout.Button("X"))
                        {
                            items.DeleteArrayElementAtIndex(ii);
                            GUILayout.EndHorizontal();
                            continue;
                        }
                        GUILayout.EndHorizontal();
                        if (ie.isExpanded)
                        {
                            GUILayout.BeginHorizontal();
                            GUILayout.Space(25);
                            EditorGUILayout.PropertyField(ie.FindPropertyRelative(nameof(BundleItem.ItemID)));

                            GUILayout.EndHorizontal();
                            GUILayout.BeginHorizontal();
                            GUILayout.Space(25);
                            var weight = ie.FindPropertyRelative(nameof(BundleItem.Weight));
                            if (weight.intValue < 1) weight.intValue = 1;
                            EditorGUILayout.PropertyField(ie.FindPropertyRelative(nameof(BundleItem.Weight)),
                                new GUIContent(mode == BundleMode.Collection?"Weight":"Probability"));
                            GUILayout.EndHorizontal();
                            if (mode == BundleMode.Standard)
                            {
                                GUILayout.BeginHorizontal();
                                GUILayout.Space(25);
                                var ch = 0f;
                                var ver = mv.intValue;
                                if (ver >= 1)
                                {
                                    ch = Mathf.Clamp01((float)weight.intValue / (float)ver);
                                } else
                                {
                                    ch = 1;
                                }
                                EditorGUILayout.LabelField("Chance of Recieving: " + (ch*100f).ToString("F2") + "%", EditorStyles.wordWrappedMiniLabel);
                                GUILayout.EndHorizontal();
                            }
                        }
                    }
                    EditorGUI.indentLevel--;
                    GUILayout.Space(5);
                }

            }
            serializedObject.ApplyModifiedProperties();
        }
    }
}
