/*
 * Provides the Unity inspector for virtual-good components. It shows a tabbed form whose first
 * five tab icons summarise the results of category-grouped validation rules, and it edits fields
 * through either the serialized object or direct assignment with undo recording. It also checks
 * upload readiness, exports packages and submits items to the submission service, one at a time or
 * in bulk. Each inspector pass first checks for multi-selection, then refreshes the serialized
 * object, runs every rule category, draws the selected tab, and finally applies modified
 * properties. The upload path runs ValidateItem, then PerformUpload, which needs the service to
 * create an item before a zip package is built and submitted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.SymbolStore;
using System.IO;
using System.Linq;
using Ionic.Zip;
using UnityEngine;
using UnityEditor;
using UnityEditor.Animations;
using SpacePackUtility;
using UnityEngine.Assertions;
using UnityEngine.Networking;
using UnityEngine.PlayerLoop;
using SpaceComms;
using SpaceDev.EditorOnly;
using UnityEditor.SceneManagement;
using Application = UnityEngine.Application;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

#pragma warning disable 618

namespace space.ValviVik
{
    using SubmissionService = SpaceComms.SubmissionService;
    /// <summary>
    /// Applies to the target type and its subclasses. With several targets selected, the inspector
    /// shows only the bulk-upload button.
    /// </summary>
    [CustomEditor(typeof(VirtualGoodBaseInternal), true)]
    [CanEditMultipleObjects]
    public class VirtualGoodEditorBaseInternal : Editor
    {
        /// <summary>
        /// Validation rules, built once in the constructor. OnInspectorGUI queries them by category
        /// string, and these strings must match the ones given to each rule.
        /// </summary>
        private readonly ValidationList<VirtualGoodBaseInternal> mRules;

        /// <summary>
        /// The three console icons are loaded in OnEnable and shown on the toolbar tabs by
        /// GetStatus. Each stays null if its load fails.
        /// </summary>
        private Texture2D mErrorIcon;
        private Texture2D mWarningIcon;
        private Texture2D mInformationIcon;

        private const string DOT = "⦿";

        private static readonly Color32 COL_RED = new Color32(0xFF, 0x00, 0x00, 0xFF);
        private static readonly Color32 COL_YELLOW = new Color32(0xFF, 0xFF, 0x00, 0xFF);
        private static readonly Color32 COL_GREEN = new Color32(0x00, 0xFF, 0x00, 0xFF);
        /// <summary>
        /// Read-only access to the rule list, so outside code can run the same checks.
        /// </summary>
        public ValidationList<VirtualGoodBaseInternal> Rules => this.mRules;

        /// <summary>
        /// Index of the selected toolbar tab. It lives on this editor instance and is never written
        /// to the asset.
        /// </summary>
        private int mToolbarSel = 0;

        /// <summary>
        /// Toolbar labels. Their order must match the mToolbarSel checks and the Tabs[0..4] icon
        /// assignments in OnInspectorGUI.
        /// </summary>
        private readonly GUIContent[] Tabs;

        /// <summary>
        /// Builds every validation rule and the tab labels. Each rule takes a category, a field
        /// label, a severity, a message and a predicate on the item, and sometimes a fix action
        /// that the "Fix Now" button runs.
        /// </summary>
        public VirtualGoodEditorBaseInternal()
        {
            var rules = new ValidationList<VirtualGoodBaseInternal>();

            // Only a hint: any Generic item trips this rule, even one that is truly generic.
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Basic", "Content Type", ValidationResult.Information,
                "The type 'Generic' may not be intended if you are uploading Clothing, Vehicles, or Furniture",
                a => a.Type == ContentType.Generic));

            // The fix action sets Type directly on the component, not through the serialized
            // object.
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Basic", "Content Type", ValidationResult.Error,
                "The 'Type' of the item should be 'Clothing' if you are uploading clothing",
                a => a.Type == ContentType.Generic && a.GetComponent<ClothingItemSettingsBaseInternal>() != null,
                a => a.Type = ContentType.Clothing));

            // Clothing passes this check if either the settings component or the extra-pattern
            // component is present. ValidateItem later rejects items that have both.
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Basic", "Content Type", ValidationResult.Error,
                "The 'Type' of the item is 'Clothing' but no Clothing Item Settings or Clothing Extra Pattern could be found",
                a => a.Type == ContentType.Clothing && a.GetComponent<ClothingItemSettingsBaseInternal>() == null && a.GetComponent<ClothingExtraPatternBaseInternal>() == null));

            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Basic", "Content Type", ValidationResult.Error,
                "The 'Type' of the item should be 'Vehicle' if you are uploading vehicles",
                a => a.Type == ContentType.Generic && a.GetComponent<ModularVehicleBaseInternal>() != null,
                a => a.Type = ContentType.Vehicle));

            // A Vehicle-typed item with no vehicle component only raises Information here, while
            // the Generic-with-vehicle case above is an Error.
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Basic", "Content Type", ValidationResult.Information,
                "The 'Type' of the item is 'Vehicle' but no Modular Vehicle could be found",
                a => a.Type == ContentType.Vehicle && a.GetComponent<ModularVehicleBaseInternal>() == null));

            // The scene-settings component marks the item as a scene upload, so Generic is flagged
            // with a fix that switches to Region.
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Basic", "Content Type", ValidationResult.Error,
                "The 'Type' of the item should be 'Region' if you are uploading a scene",
                a => a.Type == ContentType.Generic && a.GetComponent<SceneSaveSettingsBaseInternal>() != null,
                a => a.Type = ContentType.Region));
            
            // Only a warning here, but ValidateItem rejects an empty category for every non-Region
            // item, so submission still fails.
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Basic", "Category", ValidationResult.Warning,
                "The category needs to be specified if you want this item to appear in your inventory",
                a => string.IsNullOrEmpty(a.Category)));

            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Description", "Name", ValidationResult.Error,
                "You must specify a name for your item upload",
                a => string.IsNullOrEmpty(a.Description.Name)));
            
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Description", "Description", ValidationResult.Error,
                "You must specify a description for your item upload",
                a => string.IsNullOrEmpty(a.Description.Description)));
            
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Description", "Brand", ValidationResult.Error,
                "You must specify a brand for your item upload",
                a => string.IsNullOrEmpty(a.Description.Brand)));
            
            // A price of -1 means the item can't be bought in that currency, so only values below
            // -1 are invalid. The same rule is used on the Upload tab and in bulk upload.
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Pricing", "Gold Price", ValidationResult.Error,
                "Gold price is invalid",
                a => a.PriceGold < -1));
            
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Pricing", "Silver Price", ValidationResult.Error,
                "Silver price is invalid",
                a => a.PriceSilver < -1));
            
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Icons", "Item Store Icon", ValidationResult.Warning,
                "Item store icon is missing",
                a => a.ItemStoreIcon == null));
            
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Icons", "Item Inventory Icon", ValidationResult.Warning,
                "Item inventory icon is missing", 
                a => a.ItemInventoryIcon == null));
            
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Icons", "Item Brand Icon", ValidationResult.Warning,
                "Item brand icon is missing", 
                a => a.BrandIcon == null));
            
            // Also flags the literal placeholder text, so an untouched default value counts as
            // missing.
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Copyright", "Developer Name", ValidationResult.Warning,
                "Developer Name is missing",
                a =>
                {
                    return string.IsNullOrEmpty(a.DeveloperName) || a.DeveloperName == "Developer Name";
                }));
            
            rules.Add(new ValidationRule<VirtualGoodBaseInternal>("Copyright", "Copyright Declaration", ValidationResult.Warning,
                "Copyright declaration is missing",
                a => string.IsNullOrEmpty(a.Copyright)));

            mRules = rules; 

            // Only the first five tabs get status icons. The Upload tab runs its own checks when
            // drawn.
            Tabs = new GUIContent[]
            {
                new GUIContent("Basic"),
                new GUIContent("Detail"),
                new GUIContent("Pricing"),
                new GUIContent("Icons"),
                new GUIContent("Author"),
                new GUIContent("Upload")
            };
        }

        /// <summary>
        /// Loads the built-in console icons by path each time the editor is enabled. The icons are
        /// only read later, by GetStatus.
        /// </summary>
        public void OnEnable()
        {
            mErrorIcon = EditorGUIUtility.Load("icons/console.erroricon.sml.png") as Texture2D;
            mWarningIcon = EditorGUIUtility.Load("icons/console.warnicon.sml.png") as Texture2D;
            mInformationIcon = EditorGUIUtility.Load("icons/console.infoicon.sml.png") as Texture2D;
        }

        /// <summary>
        /// Saves a scene object as a new prefab in a fixed folder under Assets and connects the
        /// object to that prefab. For example, an object named "Hat/Red" becomes "Hat-Red.prefab".
        /// If that name is taken, GenerateUniqueAssetPath adds a number so no existing asset is
        /// overwritten.
        /// </summary>
        static GameObject fixItem(GameObject obj)
        {
            // Creates the target folder on first use, because the prefab cannot be written into a
            // folder that doesn't exist.
            if (!Directory.Exists(Path.Combine("Assets", "Teldevik Prefabs")))
            {
                DirectoryInfo di = Directory.CreateDirectory(Path.Combine("Assets", "Teldevik Prefabs"));
            }

            var toCovert = obj.name + ".prefab";

            // Replaces each character that the platform forbids in file names with '-', so the
            // object name is usable as a file name.
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                toCovert = toCovert.Replace(c, '-');
            }

            var newPath = AssetDatabase.GenerateUniqueAssetPath(Path.Combine(Path.Combine("Assets", "Teldevik Prefabs"), toCovert));
            // ConnectToPrefab links the scene object to the new asset, so later edits can be
            // applied back to it.
            return PrefabUtility.CreatePrefab(newPath, obj, ReplacePrefabOptions.ConnectToPrefab);
        }

        /// <summary>
        /// Final gate before an automatic or bulk submission. It returns false with a user-facing
        /// reason at the first problem found, or true with an empty reason. Checks run in order:
        /// folder location, then (for non-Region items) dependencies and category, then
        /// type-specific components.
        /// </summary>
        bool ValidateItem(VirtualGoodBaseInternal content, out string reason)
        {
            // For a scene object that isn't an asset this path is empty, so the folder check below
            // cannot match it.
            var path = AssetDatabase.GetAssetPath(content.gameObject);

            // Substring match, so any path that contains an ignored directory name anywhere is
            // rejected.
            if (UnityPackager.IgnoreDirectories.Any(dir => path.Contains(dir)))
            {
                reason = "Please do not store files in the Artist Project / Runtime Project or SpacePack directories.";
                return false;
            }

            // Scene uploads skip the dependency and category checks. Those checks apply only to
            // prefab-based items.
            if (content.Type != ContentType.Region)
            {
                var paths = new[] { AssetDatabase.GetAssetPath(content.gameObject) };

                // These extensions are left out of the dependency list before the DDS scan, so
                // only non-code assets are scanned.
                var prohibitedTypes = new[]
                    { ".cs", ".js", ".dll", ".boo", ".jslib", ".jar", ".exe", ".com", ".bat" };

                var result = new List<string>(paths);
                result.AddRange(AssetDatabase.GetDependencies(paths).Where(m =>
                    !prohibitedTypes.Any(m.EndsWith)));

                string failedFile = "";
                // The lambda records the matching path as a side effect. Any stops at the first
                // match, so only the first DDS dependency is reported. For example, with
                // ["a.prefab", "b.dds", "c.dds"] the reason names b.dds.
                if (result.Any(m =>
                {
                    if (m.EndsWith(".dds"))
                    {
                        failedFile = m;
                        return true;
                    }
                
                    return false;
                }))
                {
                    reason = failedFile + " is in DDS format. Please convert this texture to PNG/TGA/JPG/PSD as DDS uploads are not supported.";
                    return false;
                }
                
                if (string.IsNullOrEmpty(content.Category))
                {
                    reason = "This item is missing a category and won't appear in inventory until you add one.";
                    return false;
                }
            }

            // Type-specific checks. Types with no case here, such as Vehicle, pass once the checks
            // above succeed.
            switch(content.Type)
            {
                case ContentType.Generic:
                    var clothingSettings = content.GetComponent<ClothingItemSettingsBaseInternal>();

                    if (clothingSettings != null)
                    {
                        reason = "This item is set to 'generic' but contains a Clothing Item Settings, did you mean to set the type to Clothing instead?";
                        return false;
                    }

                    break;
                case ContentType.Region:
                    var sceneSettings = content.GetComponent<SceneSaveSettingsBaseInternal>();
                    if (sceneSettings == null)
                    {
                        reason = "Missing Scene Save Settings component";
                        return false;
                    }

                    break;
                // Exactly one of the extra-pattern or item-settings components must be present.
                // When one is found, its own Validate call supplies the result and reason.
                case ContentType.Clothing:
                    var clothing = content.GetComponent<ClothingExtraPatternBaseInternal>();
                    var clothingSettings2 = content.GetComponent<ClothingItemSettingsBaseInternal>();

                    // Having both components is rejected before either component's own validation
                    // runs.
                    if (clothing != null)
                    {
                        if (clothingSettings2 != null)
                        {
                            reason = "Item cannot contain both clothing and patterns";
                            return false;
                        }
                    }
                    
                    if (clothing != null)
                    {
                        return clothing.Validate(out reason);
                    }

                    if (clothingSettings2 != null)
                    {
                        return clothingSettings2.Validate(out reason);
                    }

                    reason =
                        "Missing Pattern or Clothing (There is no Clothing Item Settings, or Clothing Extra Pattern on this object?)";
                    return false;

                // A Gesture prefab saved inactive is rejected.
                case ContentType.Gesture:
                    if (content.gameObject.activeSelf == false)
                    {
                        reason = "The item needs to be active.";
                        return false;
                    }

                    break;
                    // The furniture component is required, and its own Validate result and reason
                    // are passed through on failure.
                    case ContentType.Furniture:
                    {
                        var comp = content.GetComponent<RoomFurnitureBaseInternal>();

                        if (comp == null)
                        {
                            reason = "This item must contain a Room Furniture component.";
                            return false;
                        }

                        if (!comp.Validate(out reason))
                        {
                            return false;
                        }
                    }
                    break;
                // Pet, Game and Custom always fail, so these types can never be submitted from
                // this editor.
                case ContentType.Pet:
                    reason = "This content type is locked.";
                    return false;
                
                case ContentType.Game:
                    reason = "This content type is locked.";
                    return false;
                
                case ContentType.Custom:
                    reason = "This content type is locked.";
                    return false;
            }

            // Reached only when no check above failed. The caller expects an empty reason on
            // success.
            reason = "";
            return true;

        }

        /// <summary>
        /// Inclusive length check. Null fails. For example, "Hat" (3 characters) passes with min 3,
        /// and a 33-character name fails with max 32.
        /// </summary>
        bool CheckValidLength(string txt, int min, int max)
        {
            if(txt == null)
            {
                return false;
            }

            if(txt.Length < min || txt.Length > max)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Draws each property between prop and its end marker. Next(true) steps into children, so
        /// nested fields are drawn flat, one field each. The static three-argument overload below
        /// is the one the Description tab calls.
        /// </summary>
        private void DrawProperties(SerializedProperty prop)
        {
            // The end property is the first one after prop's subtree. The loop stops when it
            // reaches that path.
            var it = prop.GetEndProperty(true);

            var sibling = prop;

            while (sibling.Next(true) && sibling.propertyPath != it.propertyPath)
            {
                EditorGUILayout.PropertyField(sibling);
            }
        }

        /// <summary>
        /// Draws one help box per validation result, with a "Fix Now" button when the result has a
        /// fix action. Clicking the button runs the fix at once, and the change shows on the next
        /// repaint.
        /// </summary>
        public void DrawValidationResult(IEnumerable<ValidationReturn> input)
        {
            // A budget of 50 rows. Each drawn result uses one, and the rest are used up below.
            int max = 50;

            foreach (var item in input)
            {
                MessageType messageType = MessageType.None;
                // Results with no matching case keep MessageType.None, so they show as plain
                // boxes.
                switch (item.Result)
                {
                    case ValidationResult.Error:
                        messageType = MessageType.Error;
                        break;
                    case ValidationResult.Information:
                        messageType = MessageType.Info;
                        break;
                    case ValidationResult.Warning:
                        messageType = MessageType.Warning;
                        break;
                }

                GUILayout.BeginHorizontal();
                EditorGUILayout.HelpBox(item.Message, messageType);
                max--;
                if (item.FixFunction != null)
                {
                    GUILayout.BeginVertical();
                    {
                        GUILayout.Space(6);
                        if (GUILayout.Button("Fix Now", GUILayout.Height(35)))
                        {
                            item.FixFunction();
                        }
                    }
                    GUILayout.EndVertical();
                }

                GUILayout.EndHorizontal();
                EditorGUILayout.Space();
            }

            // Reserves control IDs for the unused budget, so the total count stays near constant
            // however many messages show. For example, 3 results reserve 47 passive IDs, which
            // reduces shifting of later controls' IDs when messages appear or vanish.
            for (int j = 0; j < max; j++)
            {
                GUIUtility.GetControlID(FocusType.Passive);
            }
        }

        /// <summary>
        /// Reduces a category's results to one severity: Error beats Warning, and Warning beats
        /// Information. An Error returns at once. For example, [Information, Warning, Information]
        /// gives Warning. An empty list gives Fine.
        /// </summary>
        ValidationResult DetermineResult(IEnumerable<ValidationReturn> ret) {
            var final = ValidationResult.Fine;
            
            foreach(ValidationReturn cat in ret) {
                if(cat.Result == ValidationResult.Error) {
                    return ValidationResult.Error;
                }
                if(cat.Result == ValidationResult.Warning) {
                    final = ValidationResult.Warning;
                }

                if(cat.Result == ValidationResult.Information)
                {
                    // Information cannot lower a Warning already found, because later entries must
                    // not lower the summary.
                    if(final != ValidationResult.Warning)
                    {
                        final = ValidationResult.Information;
                    }
                }
            }

            return final;
        }

        /// <summary>
        /// Maps a summary severity to a tab icon. Fine and any unlisted value give null, so the tab
        /// shows only its label.
        /// </summary>
        Texture GetStatus(ValidationResult r)
        {
            switch (r)
            {
                case ValidationResult.Fine:
                    break;
                case ValidationResult.Information:
                   return mInformationIcon;
                case ValidationResult.Warning:
                    return mWarningIcon;
                case ValidationResult.Error:
                    return mErrorIcon;
            }

            return null;
        }

        /// <summary>
        /// Draws the whole inspector. Fields edited through the serialized object are synced by
        /// Update at the start and ApplyModifiedProperties at the end. Fields assigned directly on
        /// the component (category, brand icon, IDs) use Undo.RecordObject and/or SetDirty instead.
        /// </summary>
        public override void OnInspectorGUI()
        {
            if (targets != null)
            {
                // With more than one target, only the bulk button is drawn and the method returns.
                // The serialized object is then never updated or applied on this pass.
                if (targets.Length > 1)
                {
                    EditorGUILayout.Space();
                    
                    GUILayout.Label("Bulk Upload", EditorStyles.boldLabel);
                    GUILayout.Label("This will upload your items en-masse. This may take a while.");
                    if (GUILayout.Button("Upload " + targets.Length + " items"))
                    {
                        PerformBulkUpload(targets);
                    }

                    return;
                }
            }

            serializedObject.Update();

            // Single-selection path. The cast assumes the target is a virtual good, which the
            // CustomEditor attribute provides.
            var content = (target as VirtualGoodBaseInternal);

            // Uses the obsolete prefab API (warning 618 is disabled at the top). The result is
            // reused later by the Upload tab's prefab check.
            var type = PrefabUtility.GetPrefabType(content.gameObject);

            EditorGUILayout.Space();

            // Non-prefab items other than Region get a warning with a fix button. Region items can
            // stay in the scene.
            if(type != PrefabType.Prefab &&
               type != PrefabType.ModelPrefab &&
               content.Type != ContentType.Region)
            {
                GUILayout.BeginHorizontal();
                EditorGUILayout.HelpBox("The selected virtual good is not a Prefab, " +
                    "drag this object from the 'Hierarchy' panel into your 'Project' panel to save it " +
                    "to disk, so it can be uploaded.", MessageType.Warning);
                GUILayout.BeginVertical();
                {
                    GUILayout.Space(6);
                    if (GUILayout.Button("Fix Now", GUILayout.Height(35)))
                    {
                        // A plain scene object is turned into a new prefab asset. An object
                        // already linked to a prefab instead has its changes written back to the
                        // parent asset after confirmation.
                        if (type == PrefabType.None)
                        {
                            Selection.activeGameObject = fixItem(content.gameObject);
                            bool focus = EditorUtility.DisplayDialog("Converted to prefab", "This object has been converted to a prefab, and is now located in the 'Teldevik Prefabs' directory in your project. Future changes to this object should be done to the saved prefab instance.", "OK");
                        }
                        else if (EditorUtility.DisplayDialog("Linked to a prefab", 
                                     "This object is already linked to a prefab, would you like to apply changes and select the parent?\n\n(Note: this operation cannot be undone.)",
                                     "Apply Changes", "Cancel"))
                        {
                            // Replaces the parent prefab's contents with this instance and keeps
                            // the instance connected, so it cannot be undone. The dialog warns of
                            // this.
                            var res = PrefabUtility.ReplacePrefab(content.gameObject,
                                PrefabUtility.GetPrefabParent(content.gameObject), ReplacePrefabOptions.ConnectToPrefab);
                            Selection.activeGameObject = PrefabUtility.GetPrefabObject(content.gameObject) as GameObject;
                        }
                    }
                }
                GUILayout.EndVertical();
                GUILayout.EndHorizontal();
                EditorGUILayout.Space();
            }

            // Each category is validated on every inspector pass and materialised to an array.
            // Each array is read twice: for the tab icon and, on the active tab, for the message
            // list.
            var basicValidation = Rules.Validate(content, "Basic").ToArray();
            var descValdation = Rules.Validate(content, "Description").ToArray();
            var pricingValidation = Rules.Validate(content, "Pricing").ToArray();
            var iconsValidation = Rules.Validate(content, "Icons").ToArray();
            var authorValidation = Rules.Validate(content, "Copyright").ToArray();

            Tabs[0].image = GetStatus(DetermineResult(basicValidation));
            Tabs[1].image = GetStatus(DetermineResult(descValdation));
            Tabs[2].image = GetStatus(DetermineResult(pricingValidation)); 
            Tabs[3].image = GetStatus(DetermineResult(iconsValidation));
            Tabs[4].image = GetStatus(DetermineResult(authorValidation));

            // Returns the clicked index, or the previous one when nothing is clicked, so the
            // selection persists across passes.
            mToolbarSel = GUILayout.Toolbar(mToolbarSel, Tabs);

            if (mToolbarSel == 0)
            {
                EditorGUILayout.Space();

                this.DrawValidationResult(basicValidation);
                
                GUILayout.BeginVertical(GUI.skin.box);
                GUILayout.Label("Content Type", EditorStyles.boldLabel);
                EditorGUILayout.PropertyField(serializedObject.FindProperty("Type"));
                
                // These hints repeat some rule messages inline beside the type field, based on the
                // component's current values.
                if (content.Type == ContentType.Generic)
                {
                    EditorGUILayout.HelpBox("Upload type is set to Generic, if you are uploading clothing, furniture or vehicles, please make sure to set the correct type.", MessageType.Info, true);
                }

                if (content.Type == ContentType.Furniture)
                {
                    var furn = content.GetComponent<RoomFurnitureBaseInternal>();
                    if (furn == null)
                    {
                        EditorGUILayout.HelpBox("Upload type is set to Furniture, however no room furniture component could be found.", MessageType.Warning, true);
                    }
                }
                if (content.Type == ContentType.Clothing)
                {
                    var clothing = content.GetComponent<ClothingItemSettingsBaseInternal>();
                    if (clothing == null)
                    {
                        EditorGUILayout.HelpBox("Upload type is set to Clothing, however no Clothing Item Settings component could be found.", MessageType.Warning, true);
                    }
                }
                GUILayout.EndVertical();

                GUILayout.Space(10);
                GUILayout.Label("Item Category", EditorStyles.boldLabel);

                if (string.IsNullOrEmpty(content.Category))
                {
                    EditorGUILayout.HelpBox(
                        "New categories can be created by typing in the values. Note, these need to be approved and this may delay your item going onto creator or live.",
                        MessageType.Info);
                }

                // Category is edited directly on the component, with Undo recorded only when the
                // text actually changed. This avoids an undo entry on every repaint.
                Rect r = EditorGUILayout.BeginHorizontal();
                
                EditorGUILayout.PrefixLabel("Category: ");
                var category = EditorGUILayout.TextField(content.Category,
                    GUILayout.ExpandWidth(true));
                if (category != content.Category)
                {
                    Undo.RecordObject(content, "Change Category");
                    content.Category = category;
                    EditorUtility.SetDirty(content);
                }
                if (GUILayout.Button("Pick..."))
                {
                    // The category table is two-dimensional and assumed to have two columns. Only
                    // column 0 is offered. For example, a 10×2 table has Length 20, which gives 10
                    // choices.
                    string[] choices = new string[Constants.ItemCategoryArray.Length / 2];
                    
                    for (int i = 0; i < Constants.ItemCategoryArray.Length / 2; ++i)
                    {
                        choices[i] = Constants.ItemCategoryArray[i, 0];
                    }

                    var menu = new GenericMenu();

                    foreach (var cat in choices.Select(m => new GUIContent(m)))
                    {
                        // Each menu item captures its own loop variable, so picking an entry
                        // writes that entry's text, with undo and dirtying, just like typing.
                        menu.AddItem(cat, false, () => { Undo.RecordObject(content, "Change Category"); content.Category = cat.text; EditorUtility.SetDirty(content); } );
                    }
                    
                    // Opens the menu at the mouse position. The selection is applied later, in the
                    // callback, not during this pass.
                    menu.ShowAsContext();
                }
                EditorGUILayout.EndHorizontal();

                var ratingProp = EditorGUILayout.PropertyField(serializedObject.FindProperty("Rating"));

                // The blank prefix label indents the explanation so it lines up under the rating
                // field's value column.
                GUILayout.BeginHorizontal();
                EditorGUILayout.PrefixLabel("   ");

                // The description follows the component's value, which may lag one pass behind an
                // edit made in the property field above it.
                switch (content.Rating)
                {
                    case ContentRating.Adult:
                        GUILayout.Label(
                            "Adult, suitable for ages 18+ (violence, sexual themes)",
                            EditorStyles.wordWrappedLabel);
                        break;
                    case ContentRating.Everyone:
                        GUILayout.Label("Everyone, suitable for all audiences",
                            EditorStyles.wordWrappedLabel);
                        break;
                    case ContentRating.Explicit:
                        GUILayout.Label(
                            "Explicit, contains adult content (locked to age verified users)",
                            EditorStyles.wordWrappedLabel);
                        break;
                    case ContentRating.Teen:
                        GUILayout.Label(
                            "Teen, suitable for audiences 13+ (non-graphic violence)",
                            EditorStyles.wordWrappedLabel);
                        break;
                    case ContentRating.Mature:
                        GUILayout.Label(
                            "Mature, suitable for audiences 16+ (graphic violence, mature themes)",
                            EditorStyles.wordWrappedLabel);
                        break;
                }

                GUILayout.EndHorizontal();
                
                var custProp = EditorGUILayout.PropertyField(serializedObject.FindProperty("InworldCustomisation"));

                GUILayout.BeginHorizontal();
                EditorGUILayout.PrefixLabel("   ");

                switch (content.InworldCustomisation)
                {
                    case CustomisationLevels.Basic:
                        GUILayout.Label(
                            "This item can be edited non-destructively using inworld tools which can be reverted.",
                            EditorStyles.wordWrappedLabel);
                        break;
                    case CustomisationLevels.Disallowed:
                        GUILayout.Label("This item cannot be customised or edited in any way.",
                            EditorStyles.wordWrappedLabel);
                        break;
                    case CustomisationLevels.Full:
                        GUILayout.Label(
                            "The user may see every part of this item through the inspector. The user may download a auto-generated UV map and " +
                            "reupload customised textures.", EditorStyles.wordWrappedLabel);
                        break;
                    case CustomisationLevels.SourceAccess:
                        GUILayout.Label(
                            "This item can be completely pulled apart, source files such as textures may be exported, scripts are visible in the inspector. Use this for open-source items.", 
                            EditorStyles.wordWrappedLabel);
                        break;
                }

                GUILayout.EndHorizontal();
                
                var gridIDSlider = EditorGUILayout.PropertyField(serializedObject.FindProperty("GridID"));
            }

            if (mToolbarSel == 1)
            {
                EditorGUILayout.Space();

                this.DrawValidationResult(descValdation);
                
                EditorGUILayout.LabelField("Primary Description", EditorStyles.boldLabel);
                // The static overload draws Description's child fields, with a bold heading for
                // each nested group.
                DrawProperties(serializedObject.FindProperty("Description"), false, true);

                EditorGUILayout.Space();

                EditorGUILayout.LabelField("Translated Descriptions", EditorStyles.boldLabel);
                GUILayout.Label(
                    "These are used to present the store listing information in alternative languages.\nIf not specified for a particular language, the primary description will be used.", EditorStyles.wordWrappedLabel);
                var prop = serializedObject.FindProperty("Localised");
                DrawProperties(prop, false, true);

                if (GUILayout.Button("Add New Translation"))
                {
                    // Inserting at index 0 adds the new translation at the front. The change is
                    // saved by ApplyModifiedProperties at the end of the pass.
                    prop.InsertArrayElementAtIndex(0);
                }
            }

            if (mToolbarSel == 2)
            {
                this.DrawValidationResult(pricingValidation);
                
                EditorGUILayout.PropertyField(serializedObject.FindProperty("NotForSale"));
                EditorGUILayout.PropertyField(serializedObject.FindProperty("PriceGold"));
                EditorGUILayout.PropertyField(serializedObject.FindProperty("PriceSilver"));
                EditorGUILayout.PropertyField(serializedObject.FindProperty("AllowUseInPromotions"));
                EditorGUILayout.PropertyField(serializedObject.FindProperty("MaxDiscountInSales"));
            }

            if (mToolbarSel == 3)
            {
                this.DrawValidationResult(iconsValidation);
                
                EditorGUILayout.PropertyField(serializedObject.FindProperty("ItemStoreIcon"));
                EditorGUILayout.PropertyField(serializedObject.FindProperty("ItemInventoryIcon"));

                GUILayout.BeginHorizontal();
                EditorGUILayout.PrefixLabel("Auto-Generate");
                if(GUILayout.Button("Take Screenshots")) {
                    // Runs the screenshot menu command by its menu path. The returned success flag
                    // is stored but never read here.
                    bool ret = EditorApplication.ExecuteMenuItem("Space/Virtual Goods/Take Screenshots of Virtual Good (Selected)");
                }

                GUILayout.EndHorizontal();

                EditorGUILayout.PropertyField(serializedObject.FindProperty("BrandIcon"));
                GUILayout.BeginHorizontal();
                EditorGUILayout.PrefixLabel("Import from Upload Settings");
                if (GUILayout.Button("Copy"))
                {
                    // Copies the default brand icon from the stored creator settings onto the
                    // component directly, marking it dirty so the change is saved.
                    content.BrandIcon = CreatorSettings.Stored.DefaultBrandIcon;
                    EditorUtility.SetDirty(content);
                }
                
                GUILayout.EndHorizontal();
            }

            if (mToolbarSel == 4)
            {
                this.DrawValidationResult(authorValidation);

                EditorGUILayout.PropertyField(serializedObject.FindProperty("DeveloperName"));
                var cr = EditorGUILayout.PropertyField(serializedObject.FindProperty("Copyright"));
                EditorGUILayout.Space();
                EditorGUILayout.LabelField("Copyright Notice", EditorStyles.boldLabel);

                GUILayout.Label("Please DO NOT upload content containing Brands, Trademarks, Copyrighted Content and other intellectual property which is not yours, without being explicitly authorized by the owner.", EditorStyles.wordWrappedLabel);
            }

            // Upload tab. Each blocking problem clears CanUpload and shows a message.
            // Information-level notes (disabled currencies, description length) leave uploading
            // allowed.
            if (mToolbarSel == 5)
            {
                EditorGUILayout.Space();

                bool CanUpload = true;

                // An API key must be present in the stored creator settings before anything can be
                // uploaded.
                if (CreatorSettings.Stored == null || string.IsNullOrEmpty(CreatorSettings.Stored.CuratorAPIKey))
                {
                    CanUpload = false;
                    EditorGUILayout.HelpBox("You must fill in your space API key" + "\n" +
                                            "Use the 'Space -> Upload Settings' menu to modify your upload settings."
                        , MessageType.Error);
                }

                if (content.DeveloperName == "")
                {
                    CanUpload = false;
                    EditorGUILayout.HelpBox(
                        "The Developer Name field should be filled in.", MessageType.Warning);
                }


                
                // Stricter than the earlier banner: a ModelPrefab also fails here, because only
                // PrefabType.Prefab passes.
                if (content.Type != ContentType.Region &&
                    type != PrefabType.Prefab)
                {
                    EditorGUILayout.HelpBox(
                        "This item needs to be a prefab to access the export tools. Please ensure:\n - The item is a prefab\n - You are selecting the item in your 'Project' view",
                        MessageType.Info);
                    CanUpload = false;
                }

                if (content.PriceGold == -1)
                {
                    EditorGUILayout.HelpBox("Item will be unavailable for purchase in the Gold currency", MessageType.Info);
                }

                if (content.PriceSilver == -1)
                {
                    EditorGUILayout.HelpBox("Item will be unavailable for purchase in the Silver currency", MessageType.Info);
                }
                
                if (content.PriceGold < -1)
                {
                    CanUpload = false;
                    EditorGUILayout.HelpBox("Gold price must be -1 or greater, set to -1 to disable purchase in this currency", MessageType.Warning);
                }
                
                if (content.PriceSilver < -1)
                {
                    CanUpload = false;
                    EditorGUILayout.HelpBox("Silver price must be -1 or greater, set to -1 to disable purchase in this currency", MessageType.Warning);
                }

                // Name and brand lengths block upload. Description length only produces a notice.
                if(!CheckValidLength(content.Description.Name, 3, 32)) {
                    CanUpload = false;
                    EditorGUILayout.HelpBox("Item primary name must be between 3 and 32 characters", MessageType.Warning);
                }

                if(!CheckValidLength(content.Description.Brand, 3, 32)) {
                    CanUpload = false;
                    EditorGUILayout.HelpBox("Item primary brand must be between 3 and 32 characters", MessageType.Warning);
                }

                if(!CheckValidLength(content.Description.Description, 10, 500)) {
                    EditorGUILayout.HelpBox("Item description should be between 10 and 500 characters", MessageType.Info);
                }

                // Each translation must meet the same name and brand limits as the primary
                // description. Its description length is only advisory.
                foreach(var trans in content.Localised) {

                    if(!CheckValidLength(trans.Name, 3, 32)) {
                        CanUpload = false;
                        EditorGUILayout.HelpBox("Item name for " + trans.Language + "must be between 3 and 32 characters", MessageType.Warning);
                    }

                    if (!CheckValidLength(trans.Brand, 3, 32))
                    {
                        CanUpload = false;
                        EditorGUILayout.HelpBox("Item brand for " + trans.Language + "must be between 3 and 32 characters", MessageType.Warning);
                    }

                    if (!CheckValidLength(trans.Description, 10, 500))
                    {
                        EditorGUILayout.HelpBox("Item description for " + trans.Language + "should be between 10 and 500 characters", MessageType.Info);
                    }
                }

                // A positive ID means the service has already created this item. Zero means not
                // yet submitted.
                if (content.ID > 0)
                {
                    GUILayout.Label("Status", EditorStyles.boldLabel);
                    EditorGUILayout.LabelField("Item has been previously uploaded to the Curator", EditorStyles.miniLabel);
                    EditorGUILayout.LabelField("Content Curator ID: " + content.ID, EditorStyles.miniBoldLabel);
                    if (GUILayout.Button("Clear ID"))
                    {
                        // Clearing the ID also clears any scene URL reserved for the old item, so
                        // a later upload starts fresh.
                        content.ID = 0;
                        var saveSceneSetting = content.gameObject
                            .GetComponent<SceneSaveSettingsBaseInternal>();
                        if (saveSceneSetting != null)
                        {
                            saveSceneSetting.ClearReservedURL();
                        }

                        EditorUtility.SetDirty(content);
                    }
                }
                else
                {
                    GUILayout.Label("Status", EditorStyles.boldLabel);
                    EditorGUILayout.LabelField("Not yet submitted to Curator", EditorStyles.miniLabel);
                }

                var idProp = EditorGUILayout.PropertyField(serializedObject.FindProperty("ResumeID"));

                var r = EditorGUILayout.BeginHorizontal();
                // The button is offered only when a resume ID is set and differs from the current
                // ID.
                if (content.ResumeID > 0 && content.ID != content.ResumeID)
                {
                    if (GUILayout.Button("Apply Resume ID"))
                    {
                        // With no current ID, the resume ID is applied without asking. With an
                        // existing ID, a confirmation dialog is shown first.
                        bool performOp = true;
                        if (content.ID != 0)
                        {
                            performOp = false;
                        }

                        if (performOp || 
                            EditorUtility.DisplayDialog("Apply Resume ID?", $"This item already has an ID ({content.ID}). This will be changed to {content.ResumeID}. This tool should only be used to resume a item where you have lost the existing prefab/scene, and intend to overwrite the prior uploaded item.", "Overwrite", "Cancel"))
                        {
                            content.ID = content.ResumeID;
                            EditorUtility.SetDirty(content);
                        }
                    }
                }
                EditorGUILayout.EndHorizontal();
                
               
                // Export and submission are only offered for non-Region items, and GUI.enabled
                // disables both buttons unless every check above passed.
                if (content.Type != ContentType.Region)
                {
                    GUILayout.Label("Upload Content", EditorStyles.boldLabel);
                    GUI.enabled = CanUpload;

                    if (GUILayout.Button("Export Package (Manual)"))
                    {
                        string path = EditorUtility.SaveFolderPanel("Save this item where?", "", "");
                        // An empty path means the folder dialog was cancelled, so nothing is
                        // exported.
                        if (path != null && path.Length > 0)
                        {
                            this.ExportPackageKeepEverything(content, path);
                        }
                    }
                
                    if (GUILayout.Button("Automatic Submission\n(Uploads and submits the item to Curator)", GUILayout.Height(60)))
                    {
                        if (EditorUtility.DisplayDialog("Ready to upload?",
                            "Are you ready to submit this item for processing and review?", "Upload Item", "Not yet"))
                        {
                            string failureReason = "";
                            // ValidateItem runs only after confirmation. If it fails, its reason
                            // is shown in a dialog and nothing is sent.
                            if (ValidateItem(content, out failureReason))
                            {
                                PerformUpload(content);
                            }
                            else
                            {
                                bool response = EditorUtility.DisplayDialog("Unable to upload",
                                    failureReason + "\n\nPlease fix the item and try again.", "OK");
                            }
                        }
                    }

                    // Turns GUI.enabled back on so the controls drawn after this block stay
                    // usable.
                    GUI.enabled = true;
                }

                if (content.ID > 0)
                {
                    if (GUILayout.Button("Ready to publish?\n(Open Curator to send to review)"))
                    {
                        Application.OpenURL(Constants.CuratorUrl + "items/list");
                    }
                }
            }

            EditorGUILayout.Space();
            // Writes the edits made through the serialized object back to the targets. The
            // returned flag isn't read here.
            var applyProps = serializedObject.ApplyModifiedProperties();
        }

        /// <summary>
        /// Uploads each selected virtual good with no dialogs. It runs the same checks as the
        /// Upload tab plus ValidateItem, and skips selected objects of other types without notice.
        /// </summary>
        void PerformBulkUpload(Object[] targetsRaw)
        {
            foreach (var entry in targetsRaw)
            {
                VirtualGoodBaseInternal content = entry as VirtualGoodBaseInternal;
                if (content != null)
                {
                    bool init = true;
                    string failureReason = "";
                    // Only ValidateItem's reason is logged per item. The other checks below just
                    // clear init, and then the generic error at the end is logged.
                    if (!ValidateItem(content, out failureReason))
                    {
                        Debug.LogError(content.name + ": " + failureReason);
                        init = false;
                    }

                    if (CreatorSettings.Stored == null || string.IsNullOrEmpty(CreatorSettings.Stored.CuratorAPIKey))
                    {
                        init = false;
                    }

                    if (content.DeveloperName == "")
                    {
                        init = false;
                    }

                    if (content.Type != ContentType.Region)
                    {
                        var type = PrefabUtility.GetPrefabType(content.gameObject);

                        if (type != PrefabType.Prefab)
                        {
                            init = false;
                        }
                    }

                    if (content.PriceGold < -1)
                    {
                        init = false;
                    }

                    if (content.PriceSilver < -1)
                    {
                        init = false;
                    }

                    if (!CheckValidLength(content.Description.Name, 3, 32))
                    {
                        init = false;
                    }

                    if (!CheckValidLength(content.Description.Brand, 3, 32))
                    {
                        init = false;
                    }

                    foreach (var trans in content.Localised)
                    {
                        if (!CheckValidLength(trans.Name, 3, 32))
                        {
                            init = false;
                        }

                        if (!CheckValidLength(trans.Brand, 3, 32))
                        {
                            init = false;
                        }
                    }

                    // Region items never upload in bulk, even when every check passes.
                    if (init && content.Type != ContentType.Region)
                    {
                        try
                        {
                            // The bulk flag is set only for this call, and finally clears it even
                            // if PerformUpload throws, so later single uploads run with the flag
                            // off.
                            SubmissionService.BulkUpload = true;
                            PerformUpload(content);
                        }
                        finally
                        {
                            SubmissionService.BulkUpload = false;
                        }
                    }
                    else
                    {
                        Debug.LogError("The item " + entry.name + " had errors, and could not be uploaded.");
                    }
                }
            }
        }

        /// <summary>
        /// Exports the item and its non-script dependencies to a package at the path given in dir,
        /// which is the full output file name.
        /// </summary>
        void ExportPackage(VirtualGoodBaseInternal content, string dir)
        {
            List<string> assetsAndDependencies = new List<string>();
            
            var paths = AssetDatabase.GetDependencies(AssetDatabase.GetAssetPath(content.gameObject));
            
            // Skips script and library dependencies, so the package holds assets only.
            assetsAndDependencies.AddRange(paths.Where(m =>
                !(m.EndsWith(".cs") || m.EndsWith(".js") || m.EndsWith(".dll") || m.EndsWith(".boo") ||
                  m.EndsWith(".jslib"))));
            assetsAndDependencies.Add(AssetDatabase.GetAssetPath(content.gameObject));
            
            // The primary asset is added after the filtered dependencies, and the combined list is
            // exported.
            AssetDatabase.ExportPackage(assetsAndDependencies.ToArray(), dir, ExportPackageOptions.Default);
            
            var debug = new List<String>();
            debug.Add("Primary Asset: " + AssetDatabase.GetAssetPath(content.gameObject));
        }

        /// <summary>
        /// Exports the same asset set as ExportPackage, but writes a fixed-name package file inside
        /// the chosen folder. This is what the "Export Package (Manual)" button calls.
        /// </summary>
        void ExportPackageKeepEverything(VirtualGoodBaseInternal content, string dir)
        {
            var paths = AssetDatabase.GetDependencies(AssetDatabase.GetAssetPath(content.gameObject));
            
            var result = new List<string>(paths.Where(m =>
                   !(m.EndsWith(".cs") || m.EndsWith(".js") || m.EndsWith(".dll") || m.EndsWith(".boo") ||
                  m.EndsWith(".jslib"))));
            result.Add(AssetDatabase.GetAssetPath(content.gameObject));

            // The output is always named "Original.unitypackage", so repeated exports to the same
            // folder write to the same file.
            AssetDatabase.ExportPackage(result.ToArray(), Path.Combine(dir, "Original.unitypackage"), ExportPackageOptions.Default);
            
            var debug = new List<String>();
            debug.Add("Primary Asset: " + AssetDatabase.GetAssetPath(content.gameObject));
        }

        /// <summary>
        /// Full submission sequence: the service creates (or confirms) the item record first, then
        /// a package is written to a temp zip, then the file is submitted. If creation fails,
        /// nothing is packaged.
        /// </summary>
        void PerformUpload(VirtualGoodBaseInternal content)
        {
            var res = SubmissionService.CreateItem(content);

            if (!res)
            {
                Debug.LogError("Unable to create item ID due to errors, aborting.");
                return;
            }
            
            AssetDatabase.SaveAssets();
            Debug.Log("Creating Submission Package");

            // A random GUID in "N" format (32 hex digits, no dashes) gives a fresh temp file name
            // on each upload.
            var temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            Debug.Log("Making sure item is saved...");
            // Marks the item dirty and saves again so any change made during item creation is on
            // disk before the assets are packaged.
            EditorUtility.SetDirty(content);
            AssetDatabase.SaveAssets();
            UnityPackager.PackageAssets(true, temp, content);

            // The zip is submitted only if packaging produced the file. Otherwise the method ends
            // with no further message.
            if (File.Exists(temp))
            {
                Debug.Log("Submitting Package...");
                var taskId = SubmissionService.SubmitFile(content, temp, content.Type);
            }
        }

        /// <summary>
        ///   <para>Returns an IEnumerable that can be used to iterate over all the child properties of a specified property.</para>
        /// </summary>
        /// <param name="prop">The parent SerializedProperty.</param>
        private static IEnumerable<SerializedProperty> GetChildProperties(
            SerializedProperty prop)
        {
            // Works on copies, so the caller's property is never moved.
            prop = prop.Copy();
            // The end marker is prop's next visible sibling. If there is none, it is null and
            // iteration runs to the end of the object.
            SerializedProperty end = prop.Copy();
            if (!end.NextVisible(false))
                end = null;
            // Steps into prop's first visible child. If prop has no children, this lands on the
            // end marker and nothing is yielded.
            prop.NextVisible(true);
            while (!SerializedProperty.EqualContents(prop, end))
            {
                yield return prop;
                // Moves across siblings at the child level without entering their children. Nested
                // data is left to the caller.
                if (!prop.NextVisible(false))
                    break;
            }
        }
        
        /// <summary>
        /// Draws a property's direct children. With drawChildren on, a child that has visible
        /// children gets a bold heading and has its own children drawn one level down with
        /// drawChildren off. Deeper levels are drawn whole by PropertyField with includeChildren
        /// set.
        /// </summary>
        private static void DrawProperties(SerializedProperty prop, bool box = false, bool drawChildren = true)
        {
        		var enumerable = VirtualGoodEditorBaseInternal.GetChildProperties(prop);
        		if (box)
        		{
        			// Optional box around the fields. It is closed after the loop, under the same
        			// condition.
        			Rect rect = EditorGUILayout.BeginVertical("box", new GUILayoutOption[0]);
        		}
        		IEnumerator<SerializedProperty> enumerator = enumerable.GetEnumerator();
        		// Disposes the iterator even if drawing throws partway through.
        		using (enumerator)
        		{
        			while (enumerator.MoveNext())
        			{
        				SerializedProperty current = enumerator.Current;
        				if (drawChildren)
        				{
        					if (current.hasVisibleChildren)
        					{
                                GUILayout.Label(current.displayName, EditorStyles.boldLabel);
        						// Recursing with drawChildren false limits the expansion to one
        						// extra level, so each nested group is shown once under its
        						// heading.
        						VirtualGoodEditorBaseInternal.DrawProperties(current, false, false);
        						continue;
        					}
        				}
        				// includeChildren is true, so a child drawn here shows its whole subtree
        				// in one field.
        				bool propertyField = EditorGUILayout.PropertyField(current, true, new GUILayoutOption[0]);
        			}
        		}
        		if (box)
        		{
        			EditorGUILayout.EndVertical();
        		}
        	}
    }
    
}
