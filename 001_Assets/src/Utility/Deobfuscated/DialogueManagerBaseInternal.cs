/*
 * Shows cutscene dialogue lines in a single shared panel. Instance is refreshed on Awake and
 * OnEnable, in the editor as well, and SetupInstance finds a loaded panel or spawns the prefab.
 * Set colors the speaker's name, puts the player's name in place of %PLAYER%, and binds the
 * Continue button to a per-call state object. Pressing Continue hides the button and then calls
 * that call's callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[ExecuteInEditMode]
public partial class DialogueManagerBaseInternal : MonoBehaviour
{
    /// <summary>
    /// Whichever panel most recently woke or was enabled becomes the instance.
    /// </summary>
    public static DialogueManagerBaseInternal Instance;
    public Text Text;
    public Button Continue;
    public GameObject Panel;
    public bool UseCustomColor;
    public Color CustomColor;

    public void OnEnable()
    {
        Instance = this;
    }

    public void Awake()
    {
        Instance = this;
    }

    public static void SetupInstance()
    {
        // FindObjectOfType searches only active objects; when none is found, the prefab is spawned
        // at the origin and activated.
        Instance = FindObjectOfType<DialogueManagerBaseInternal>();
        if (Instance == null)
        {
            GameObject gameObject = Instantiate(App.AssetLoader.LoadResourceAsset<GameObject>("Prefabs/NewUI/Cutscene Dialogue Canvas"));
            gameObject.transform.position = Vector3.zero;
            gameObject.SetActive(true);
            Instance = gameObject.GetComponent<DialogueManagerBaseInternal>();
        }
    }

    public void ShowButton()
    {
        Continue.gameObject.SetActive(true);
    }

    public void Set(string speaker, string dialoguetext, bool showContinue, System.Action onContinue)
    {
        DialogueCallbackState state = new DialogueCallbackState();
        state.Owner = this;
        state.OnContinue = onContinue;
        Continue.gameObject.SetActive(showContinue);
        Panel.SetActive(true);
        if (UseCustomColor)
        {
            Text.text = "<color=#" + App.ObjectSpawner.ColorToHex(CustomColor) + "FF><b>" + speaker + ":</b></color> " + dialoguetext.Replace("%PLAYER%", Session.UserName);
        }
        else
        {
            Text.text = "<color=#B4FF00FF><b>" + speaker + ":</b></color> " + dialoguetext.Replace("%PLAYER%", Session.UserName);
        }

        // Old listeners are removed so only the latest onContinue fires.
        Continue.onClick.RemoveAllListeners();
        Continue.onClick.AddListener(state.HandleContinue);
    }

    public void Clear()
    {
        Panel.SetActive(false);
    }

    private sealed partial class DialogueCallbackState
    {
        public DialogueManagerBaseInternal Owner;
        public System.Action OnContinue;
    }

    private sealed partial class DialogueCallbackState
    {
        public void HandleContinue()
        {
            // The button is hidden before the callback, so a callback that shows the next line can
            // show the button again.
            Owner.Continue.gameObject.SetActive(false);
            if (OnContinue != null) OnContinue();
        }
    }
}
