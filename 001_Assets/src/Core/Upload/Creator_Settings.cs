/*
 * Keeps upload settings as an editor asset and offers a menu command that selects that asset or
 * creates it. The Stored property loads the asset from editor default resources on first use and
 * caches it in a static field, and UploadSettings relies on that lookup. When no asset is found,
 * it checks for a required layer, offers a help page if the layer is missing, then creates the
 * asset.
 */
using UnityEngine;

using UnityEditor;
using UnityEngine.SceneManagement;

using System;

public class CuratorAPIKeyStatus
{
    public string[] message;
    public int user_id;
    public string created_at;
}

public class CuratorLoginStatus
{
    public string message;
    public string key;
    public bool eula;
    public int id;
}

public class CuratorStatusInfo
{
    public string Message;
    public MessageType MessageType;
}

public class CreatorSettings : ScriptableObject
{
    [Header("Curator API Key")]
    public string CuratorAPIKey;
    public bool AcceptEULA;

    [Header("Space Login Information")]
    public string UsernameOrEmail = "";
    public string Password = "";
    public string RealName = "";
    public string Business = "";
    public string Address = "";

    [Header("Staging Login Information")]
    public string StagingLoginEmail = "";
    public string StagingLoginPassword = "";

    [Header("Live Login Information")]
    public string LiveLoginEmail = "t@t.com";
    public string LiveLoginPassword = "@";

    [Header("Defaults")]
    public string DefaultBrandName = "";
    public string DefaultCopyright = "(C)" + System.DateTime.Now.Year + " Insert Name Here";
    public Texture2D DefaultBrandIcon;
    public Texture2D DefaultInventoryIcon;

    [HideInInspector]
    public CuratorStatusInfo Status;
    [HideInInspector]
    public bool IsSetEULA;
    [HideInInspector]
    public int UserID;

    /// <summary>
    /// Static cache shared by every caller of Stored; it stays null until the load succeeds, so
    /// each read retries the load while the asset is absent.
    /// </summary>
    static CreatorSettings _current;
    /// <summary>
    /// Returns main settings object for World Creator. Returns null if not existing.
    /// </summary>
    public static CreatorSettings Stored
    {
        get
        {
            {
                // Unity's overloaded null check also treats a destroyed asset as null, so a
                // deleted settings file is looked up again.
                if (_current == null)
                    _current = EditorGUIUtility.Load("Space Upload Settings.asset") as CreatorSettings;

                return _current;
            }
        }
    }

    /// <summary>
    /// Adds the "Upload Settings" item to the Space menu tab. Jump to or create creator settings files.
    /// </summary>
    [MenuItem("Space/Upload Settings")]
    public static void UploadSettings()
    {
        var settingsFile = CreatorSettings.Stored;
        if (settingsFile != null)
        {
            Selection.activeObject = settingsFile;
        }
        else
        {
            // Assumed present until the lookup below says otherwise.
            bool hasTags = true;
            try
            {
                // NameToLayer returns -1 for an undefined layer name, and any exception from the
                // lookup is treated the same way as a missing layer.
                if (LayerMask.NameToLayer("VeryImportantInScene") == -1)
                    hasTags = false;
            }
            catch (Exception)
            {
                hasTags = false;
            }
            if (!hasTags)
            {
                var visitWiki = EditorUtility.DisplayDialog("Tags not installed", "Space requires certain layers to be created first. You can install the TagManager.asset supplied into your ProjectSettings directory to fix this error.\n\nClick Visit Webpage below to access our wiki page for detailed instructions", "Visit Wiki", "I'll do it myself");
                if (visitWiki)
                {
                    Application.OpenURL(Constants.WikiUrl + "index.php?title=Tutorials/TagManager");
                }
            }
            // Reached whichever dialog button is pressed, so the settings asset is created even
            // when the layers are still missing.
            ScriptableObjectUtility.CreateAsset<CreatorSettings>("Assets/Editor Default Resources", "Space Upload Settings");
        }
    }
}
