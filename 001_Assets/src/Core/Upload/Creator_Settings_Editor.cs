/*
 * Draws the inspector for the creator settings asset as a three-stage flow picked on each redraw
 * from its stored state. An empty API key shows a login form, and a key without an accepted EULA
 * shows the licence form. Otherwise it shows the key check, branding defaults, the optional server
 * login and logout. Each button posts to the curator server and blocks the editor until the reply
 * arrives or ten seconds pass. It then stores the result on the asset, so the next redraw shows
 * the right stage and status message.
 */
using UnityEngine;
using UnityEditor;

/// <summary>
/// Unity uses this editor for every inspected CreatorSettings asset, in place of the default field
/// list.
/// </summary>
[CustomEditor(typeof(CreatorSettings))]
public class CreatorSettingsEditor : Editor
{
    /// <summary>
    /// Unity calls this on each inspector repaint and on each input event, so all three branches
    /// are rebuilt from scratch every time and a button's web request runs inside this call.
    /// </summary>
    public override void OnInspectorGUI()
    {
        // Fields are read and written both directly on obj and through serializedObject; the
        // Update and Apply calls below keep the two views in step.
        var obj = target as CreatorSettings;

        // An empty or null key means no successful login yet; clearing the key (Decline, Logout)
        // returns the inspector to this branch.
        if (string.IsNullOrEmpty(obj.CuratorAPIKey)) // Not logged in yet
        {
            var propEmail = EditorGUILayout.PropertyField(serializedObject.FindProperty("UsernameOrEmail"));

            GUILayout.BeginHorizontal();
            EditorGUILayout.LabelField("Password", EditorStyles.label, GUILayout.Width(EditorGUIUtility.labelWidth - 4));
            serializedObject.FindProperty("Password").stringValue = EditorGUILayout.PasswordField(serializedObject.FindProperty("Password").stringValue, GUILayout.ExpandWidth(true));
            GUILayout.EndHorizontal();

            // Applying here, before the button check, lets the enable test read this frame's typed
            // username and password from obj rather than last frame's.
            var propPassword = serializedObject.ApplyModifiedProperties();

            GUILayout.BeginHorizontal();

            GUI.enabled = !string.IsNullOrEmpty(obj.UsernameOrEmail) && !string.IsNullOrEmpty(obj.Password);
            if (GUILayout.Button("Login", GUILayout.Width(60)))
            {
                // An editor preference named CuratorAddress overrides the default base URL, and
                // the path is appended directly, so the base is expected to end in a slash.
                var url = EditorPrefs.GetString("CuratorAddress", Constants.CuratorUrl) + @"api/login";

                var reqData = new WWWForm();
                reqData.AddField("username", obj.UsernameOrEmail);
                reqData.AddField("password", obj.Password);
                WWW http = new WWW(url, reqData);

                // wait until the download is done, or give up on a curator that does not answer
                var giveUp = System.DateTime.Now.AddSeconds(10);
                // Polling every 100 ms for at most 10 seconds gives about 100 checks; if time runs
                // out the code carries on with whatever http.text holds.
                while (!http.isDone && System.DateTime.Now < giveUp)
                    System.Threading.Thread.Sleep(100);

                var jsonStr = http.text;
                Debug.Log("CreatorSettingsEditor login response received on " + Constants.CuratorUrl);

                // A response that does not parse into a login status goes to the dialog branch,
                // which shows both the transport error and the raw body.
                var jsonObj = JsonUtility.FromJson<CuratorLoginStatus>(jsonStr);
                if (jsonObj != null)
                {
                    // A parsed reply with no key is a refused login; the server's message becomes
                    // the red status and the typed credentials stay in place.
                    if (string.IsNullOrEmpty(jsonObj.key))
                    {
                        obj.Status = new CuratorStatusInfo() { Message = jsonObj.message, MessageType = MessageType.Error };
                    }
                    else
                    {
                        obj.Status = null;
                        obj.CuratorAPIKey = jsonObj.key;
                        obj.IsSetEULA = jsonObj.eula;
                        obj.UserID = jsonObj.id;
                        // After success the password is cleared, and with IsSetEULA false the next
                        // redraw moves to the EULA branch with no status shown.
                        obj.Password = "";

                        if (obj.IsSetEULA)
                        {
                            // PadLeft turns a UserID of 42 into "00000042", the same eight-digit
                            // form used by every "Key is valid" message below.
                            obj.Status = new CuratorStatusInfo() { Message = "Key is valid. Creator ID " + obj.UserID.ToString().PadLeft(8, '0'), MessageType = MessageType.Info };
                        }

                        // Update re-reads the fields just set on obj into serializedObject so
                        // later serialized reads see them.
                        serializedObject.Update();
                    }
                }
                else
                {
                    bool choice = EditorUtility.DisplayDialog("Error", "Status:" + http.error + "\nReturn:" + jsonStr, "OK");
                }
            }
            GUI.enabled = true;
            GUILayout.Space(10);
            if (GUILayout.Button("Forgot Password?", GUILayout.Width(120)))
            {
                Application.OpenURL(Constants.SpaceUrl + "forgot-password");
            }

            GUILayout.EndHorizontal();
        }
        else if (!obj.IsSetEULA) // Need to accept EULA
        {
            var propName = EditorGUILayout.PropertyField(serializedObject.FindProperty("RealName"), new GUIContent("RealName *"));
            var propBiz = EditorGUILayout.PropertyField(serializedObject.FindProperty("Business"));
            var propAddress = EditorGUILayout.PropertyField(serializedObject.FindProperty("Address"), new GUIContent("Address *"));

            GUILayout.BeginHorizontal();
            obj.AcceptEULA = EditorGUILayout.Toggle("", obj.AcceptEULA, GUILayout.Width(15));
            EditorGUILayout.LabelField("Accept the End-User License Agreement", EditorStyles.label);
            if (GUILayout.Button("See Details"))
            {
                Application.OpenURL(Constants.CuratorUrl + "eula");
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            // I Accept stays disabled until the box is ticked and both starred fields are filled;
            // Business is optional.
            GUI.enabled = obj.AcceptEULA && !string.IsNullOrEmpty(obj.RealName) && !string.IsNullOrEmpty(obj.Address);

            if (GUILayout.Button("I Accept", GUILayout.Width(60)))
            {
                var url = string.Format(EditorPrefs.GetString("CuratorAddress", Constants.CuratorUrl) + @"api/1/{0}/set/eula", obj.CuratorAPIKey);

                var reqData = new WWWForm();
                reqData.AddField("real_name", obj.RealName);
                // An empty Business is sent as a single space, so the field always carries a
                // value.
                reqData.AddField("biz_name", !string.IsNullOrEmpty(obj.Business) ? obj.Business : " ");
                reqData.AddField("biz_address", obj.Address);
                WWW http = new WWW(url, reqData);

                // wait until the download is done, or give up on a curator that does not answer
                var giveUp = System.DateTime.Now.AddSeconds(10);
                while (!http.isDone && System.DateTime.Now < giveUp)
                    System.Threading.Thread.Sleep(100);

                var jsonStr = http.text;
                Debug.Log("CreatorSettingsEditor www.text = " + jsonStr + " on " + Constants.CuratorUrl);


                // EULA acceptance is recorded whenever the request completed within the wait,
                // without reading the response body.
                obj.IsSetEULA = http.isDone;
                obj.Status = new CuratorStatusInfo() { Message = "Key is valid. Creator ID " + obj.UserID.ToString().PadLeft(8, '0'), MessageType = MessageType.Info };
            }
            GUI.enabled = true;

            GUILayout.Space(10);
            // Declining drops the key and user id, which sends the next redraw back to the login
            // form; AcceptEULA and the form fields are kept.
            if (GUILayout.Button("I Decline", GUILayout.Width(60)))
            {
                obj.CuratorAPIKey = "";
                obj.UserID = 0;
                obj.Status = null;
                serializedObject.Update();
            }
            GUILayout.EndHorizontal();
        }
        else // Valid API key and accepted EULA
        {
            var controlRow = EditorGUILayout.BeginHorizontal();

            var propApiKey = serializedObject.FindProperty("CuratorAPIKey");
            var keyChanged = EditorGUILayout.PropertyField(propApiKey);
            // The check is enabled from the property's current string, so it follows edits in the
            // key field above.
            GUI.enabled = !string.IsNullOrEmpty(propApiKey.stringValue);

            GUILayout.BeginVertical(GUILayout.Width(60));
            GUILayout.Space(25);
            if (GUILayout.Button("Check", GUILayout.Width(60)))
            {
                var url = EditorPrefs.GetString("CuratorAddress", Constants.CuratorUrl) + @"api/1/" + obj.CuratorAPIKey + @"/status";

                WWW http = new WWW(url);

                // wait until the download is done, or give up on a curator that does not answer
                var giveUp = System.DateTime.Now.AddSeconds(10);
                while (!http.isDone && System.DateTime.Now < giveUp)
                    System.Threading.Thread.Sleep(100);

                var jsonStr = http.text;

                var jsonObj = JsonUtility.FromJson<CuratorAPIKeyStatus>(jsonStr);
                if (jsonObj != null)
                {
                    // A missing or empty message array is read as a valid key, and the returned
                    // user id replaces the stored one.
                    if (jsonObj.message == null || jsonObj.message.Length == 0)
                    {
                        obj.UserID = jsonObj.user_id;
                        obj.Status = new CuratorStatusInfo() { Message = "Key is valid. Creator ID " + obj.UserID.ToString().PadLeft(8, '0'), MessageType = MessageType.Info };
                        serializedObject.Update();
                    }
                    else
                    {
                        obj.Status = new CuratorStatusInfo() { Message = jsonObj.message[0], MessageType = MessageType.Error };
                        // The loop compares each entry with the whole text built so far, so
                        // ["a","a","b"] yields "a b": both "a" entries match the starting text and
                        // only "b" is appended.
                        foreach (var msg in jsonObj.message)
                        {
                            if (obj.Status.Message != msg)
                                obj.Status.Message += " " + msg;
                        }
                    }
                }
                else
                {
                    bool choice = EditorUtility.DisplayDialog("Error", "Status:" + http.error + "\nReturn:" + jsonStr, "OK");
                }
            }
            GUI.enabled = true;

            GUILayout.EndVertical();
            EditorGUILayout.EndHorizontal();

            // The staging credentials are edited directly on obj, so their old values are kept
            // here to detect a change.
            var dev1 = obj.StagingLoginEmail;
            var dev2 = obj.StagingLoginPassword;

            bool bChanged = false;

            // The |= collects whether any of the four branding fields reported a change this
            // frame.
            bChanged |= EditorGUILayout.PropertyField(serializedObject.FindProperty("DefaultBrandName"), new GUIContent("Brand Name"));
            bChanged |= EditorGUILayout.PropertyField(serializedObject.FindProperty("DefaultBrandIcon"), new GUIContent("Brand Icon"));
            bChanged |= EditorGUILayout.PropertyField(serializedObject.FindProperty("DefaultCopyright"), new GUIContent("Copyright Label"));
            bChanged |= EditorGUILayout.PropertyField(serializedObject.FindProperty("DefaultInventoryIcon"), new GUIContent("Default Inventory Icon"));
            if (bChanged)
                serializedObject.Update();

            GUILayout.Label("Creator Server Login (Optional)");
            // Both staging fields are capped at 200 characters.
            obj.StagingLoginEmail = GUILayout.TextField(obj.StagingLoginEmail, 200);
            GUILayout.Label("Creator Server Password (Optional)");
            obj.StagingLoginPassword = GUILayout.PasswordField(obj.StagingLoginPassword, '*', 200);

            if (dev1 != obj.StagingLoginEmail || dev2 != obj.StagingLoginPassword)
            {
                // These two fields bypass serializedObject, so marking the asset dirty is what
                // lets Unity save their new values.
                EditorUtility.SetDirty(obj);
            }


            // Logout clears the same three values as I Decline; IsSetEULA stays set, so a new
            // login skips the EULA form.
            if (GUILayout.Button("Logout", GUILayout.Width(60)))
            {
                obj.CuratorAPIKey = "";
                obj.UserID = 0;
                obj.Status = null;
                serializedObject.Update();
            }
        }

        // Status lives on the asset, so the last message persists across redraws and branches
        // until an action replaces or clears it.
        if (obj.Status != null)
        {
            if (!string.IsNullOrEmpty(obj.Status.Message))
                EditorGUILayout.HelpBox(obj.Status.Message, obj.Status.MessageType);
        }


        // Writes any pending serialized edits from whichever branch ran back to the asset.
        var propUpdate = serializedObject.ApplyModifiedProperties();
    }

}
