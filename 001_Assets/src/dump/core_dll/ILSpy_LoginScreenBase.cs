/*
 * Runs a character-selection login scene. On start it records the main camera's pose, adds cursor
 * and UI components, hides the loading UI and hands itself to the login UI. A coroutine gathers
 * the template avatars in the scene, subscribes to their clicks and sorts them by hierarchy order,
 * and their x positions bound sideways camera moves. Choosing a template tweens the camera to face
 * it and shows step two, choosing the same one again returns to step one, and confirming destroys
 * every other template.
 */
using App;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

[AddComponentMenu("")]
public class LoginScreenBaseInternal : MonoBehaviour
{
  /// <summary>
  /// Lowercased into both step headings, so the default reads "character".
  /// </summary>
  public string CharacterName = "Character";
  public string PickerInstructionText = "You can change your characters clothes and look in more detail once you're inworld, but for now go ahead and pick the character you'd like to start with.";
  /// <summary>
  /// Pose the camera tweens back to in the picker and master views; MoveCamera overwrites the
  /// position, so the return point follows the last sideways move.
  /// </summary>
  private Vector3 _startCameraPosition;
  private Quaternion _startCameraRotation;
  private List<PickableTemplateBaseInternal> _templates;
  /// <summary>
  /// Position in _templates of the focused template; MoveAvatarFocus clamps it at both ends.
  /// </summary>
  private int _templateIdx;
  private string _instructionHeading;
  private string _instructionText;
  private string _instructionStep;
  /// <summary>
  /// Static, so the choice outlives this component; null means nothing is chosen.
  /// </summary>
  private static PickableTemplateBaseInternal _selectedTemplate;
  private Vector3 _mousepos = Vector3.zero;
  public static string LoginError = "";
  private float _lastMouseMoveTime;
  private GameObject _cameraObj;
  /// <summary>
  /// Smallest and largest template x found by CreateTemplates; MoveCamera clamps the camera's x
  /// between them.
  /// </summary>
  private float _minPosx;
  private float _maxPosx;

  public void Start()
  {
    PlatformChecks.Initialize();
    CameraManager.ResetCamera();
    this._cameraObj = ((Component) CameraManager.MainCamera).gameObject;
    this._startCameraPosition = this._cameraObj.transform.position;
    this._startCameraRotation = this._cameraObj.transform.rotation;
    this.gameObject.AddComponent<CursorHookBaseInternal>();
    // The UI component is added only when absent, so repeated starts don't stack copies on the
    // camera.
    if ((Object) this._cameraObj.GetComponent<UIBaseInternal>() == (Object) null)
    {
      UIBaseInternal componentInChildren = this._cameraObj.AddComponent<UIBaseInternal>();
      ((Behaviour) componentInChildren).enabled = true;
    }
    LoadingWinBaseInternal.Instance.HideLoadingSceneUI();
    UIManager.LoginUI.ShowLogin(this);
  }

  public void MoveAvatarFocus(bool left)
  {
    if (left)
    {
      // Clamped at both ends: at index 0 moving left stays 0, and with 4 templates index 3 moving
      // right stays 3.
      --this._templateIdx;
      if (this._templateIdx < 0)
        this._templateIdx = 0;
    }
    else
    {
      ++this._templateIdx;
      if (this._templateIdx >= this._templates.Count)
        this._templateIdx = this._templates.Count - 1;
    }
    // Null keeps the index just set; if that slot already holds the selected template, the call
    // deselects it and returns to the picker view.
    this.SwitchToCharacterPicker((PickableTemplateBaseInternal) null);
  }

  public void MoveCamera(bool left)
  {
    float x = this._cameraObj.transform.position.x;
    float step;
    // Left adds 1 to x and right subtracts 1: with x=2, min=-3 and max=3, two left moves give 3
    // and then stay at 3.
    if (!left)
      step = -1f;
    else
      step = 1f;
    float num1 = Mathf.Clamp(x + step, this._minPosx, this._maxPosx);
    // Saved as the start position so later picker and master views return to this spot.
    this._startCameraPosition = new Vector3(num1, this._cameraObj.transform.position.y, this._cameraObj.transform.position.z);
    LeanTween.move(this._cameraObj, this._startCameraPosition, 1f);
  }

  public void PickAvatarConfirmed()
  {
    GameObject gameObject = ((Component) CameraManager.MainCamera).gameObject;
    Vector3 eulerAngles = ((Component) CameraManager.MainCamera).transform.rotation.eulerAngles;
    // Turns the camera 28.78 degrees about Y and lowers it 0.2 units, both over one second.
    LeanTween.rotateY(gameObject, eulerAngles.y + 28.78f, 1f);
    LeanTween.moveY(((Component) CameraManager.MainCamera).gameObject, ((Component) CameraManager.MainCamera).transform.position.y - 0.2f, 1f);
    foreach (PickableTemplateBaseInternal template in this._templates)
    {
      if ((Object) template != (Object) LoginScreenBaseInternal._selectedTemplate)
        Object.Destroy((Object) ((Component) template).gameObject);
    }
    this._templates.Clear();
    // Only the selected template is left in the scene, and it loses its ClickableBaseInternal
    // component.
    Object.Destroy((Object) ((Component) LoginScreenBaseInternal._selectedTemplate).GetComponent<ClickableBaseInternal>());
  }

  public void LoadAvatarTemplates() => this.StartCoroutine(this.CreateTemplates());

  private IEnumerator CreateTemplates()
  {
    LoginScreenBaseInternal screenBaseInternal = this;
    List<PickableTemplateBaseInternal> loaded = new List<PickableTemplateBaseInternal>();
    // On a re-run, old templates are unsubscribed first so OnTemplateClicked isn't attached twice,
    // and remembered in loaded so LoadAvatar isn't called on them again.
    if (screenBaseInternal._templates != null)
    {
      foreach (PickableTemplateBaseInternal template in screenBaseInternal._templates)
      {
        if ((Object) template != (Object) null)
          template.OnClick -= new Action<PickableTemplateBaseInternal>(screenBaseInternal.OnTemplateClicked);
      }
      loaded.AddRange(screenBaseInternal._templates);
      screenBaseInternal._templates.Clear();
    }
    else
      screenBaseInternal._templates = new List<PickableTemplateBaseInternal>();
    // Waits one frame before scanning the scene for templates.
    yield return (object) null;
    PickableTemplateBaseInternal[] objectsOfType = (PickableTemplateBaseInternal[]) Object.FindObjectsOfType(typeof (PickableTemplateBaseInternal));
    int index = 0;
    while (index < objectsOfType.Length)
    {
      PickableTemplateBaseInternal template = objectsOfType[index];
      // The first template seeds both bounds; later ones widen them.
      screenBaseInternal._minPosx = index == 0 ? ((Component) template).transform.position.x : Mathf.Min(screenBaseInternal._minPosx, ((Component) template).transform.position.x);
      screenBaseInternal._maxPosx = index == 0 ? ((Component) template).transform.position.x : Mathf.Max(screenBaseInternal._maxPosx, ((Component) template).transform.position.x);
      if (!loaded.Contains(template))
        template.LoadAvatar();
      // Yields one frame per template, spreading avatar loading over frames.
      yield return (object) null;
      template.OnClick += new Action<PickableTemplateBaseInternal>(screenBaseInternal.OnTemplateClicked);
      screenBaseInternal._templates.Add(template);
      ++index;
    }
    // Sorting by sibling index makes _templateIdx follow hierarchy order rather than the order
    // FindObjectsOfType returns.
    screenBaseInternal._templates.Sort((Comparison<PickableTemplateBaseInternal>)((a, b) => ((Component) a).transform.GetSiblingIndex().CompareTo(((Component) b).transform.GetSiblingIndex())));
  }

  private void SwitchToCharacterPicker(PickableTemplateBaseInternal showTemplate = null)
  {
    // A clicked template sets the index by looking up its position in _templates.
    if ((Object) showTemplate != (Object) null)
      this._templateIdx = this._templates.FindIndex(
        (Predicate<PickableTemplateBaseInternal>) (t => (Object) t == (Object) showTemplate));
    Debug.Log((object) ("Switching to " + ((Object) showTemplate == (Object) null ? "" : ((Object) showTemplate).name) + " idx=" + (object) this._templateIdx));
    PickableTemplateBaseInternal template = this._templates[this._templateIdx];
    // Picking the already selected template toggles it off and restores the step-one view.
    if ((Object) template == (Object) LoginScreenBaseInternal._selectedTemplate)
    {
      LoginScreenBaseInternal._selectedTemplate = (PickableTemplateBaseInternal) null;
      this.SwitchToPickerView();
    }
    else
    {
      template.PlaySelectedAnimation();
      LoginScreenBaseInternal._selectedTemplate = template;
      this._instructionStep = "2";
      this._instructionHeading = "2. Pick this " + this.CharacterName.ToLower() + "?";
      this._instructionText = "If you're happy with your choice - go ahead and choose a name. You can then get ready to go inworld.";
      UIManager.LoginUI.SignUpWin.ShowStepTwo(this._instructionHeading, this._instructionText, LoginScreenBaseInternal._selectedTemplate.PlayerOutfitID, LoginScreenBaseInternal._selectedTemplate.TemplateID);
      // The camera takes the template's rotation turned 180 degrees, so it looks back at the
      // template.
      LeanTween.rotate(((Component) CameraManager.MainCamera).gameObject, ((Component) template).transform.rotation.eulerAngles + new Vector3(0.0f, 180f, 0.0f), 1f);
      // Placed 1.6 units up and 1.5 units along the template's forward: a template at the origin
      // facing +z puts the camera at (0, 1.6, 1.5).
      LeanTween.move(((Component) CameraManager.MainCamera).gameObject, ((Component) template).transform.position + new Vector3(0.0f, 1.6f, 0.0f) + ((Component) template).transform.forward * 1.5f, 1f);
    }
  }

  public void SwitchToPickerView()
  {
    this._instructionStep = "1";
    this._instructionHeading = "1. Pick your " + this.CharacterName.ToLower();
    this._instructionText = this.PickerInstructionText;
    UIManager.LoginUI.SignUpWin.ShowStepOne(this._instructionHeading, this._instructionText);
    LeanTween.rotate(((Component) CameraManager.MainCamera).gameObject, this._startCameraRotation.eulerAngles, 1f);
    LeanTween.move(((Component) CameraManager.MainCamera).gameObject, this._startCameraPosition, 1f);
  }

  public void SwitchToMasterSceneView()
  {
    // Only the heading is cleared; the step and the sign-up window are left as they were.
    this._instructionHeading = "";
    LeanTween.rotate(((Component) CameraManager.MainCamera).gameObject, this._startCameraRotation.eulerAngles, 1f);
    LeanTween.move(((Component) CameraManager.MainCamera).gameObject, this._startCameraPosition, 1f);
  }

  private void OnTemplateClicked(PickableTemplateBaseInternal t)
  {
    // Click handler subscribed in CreateTemplates; routes the clicked template into the picker.
    this.SwitchToCharacterPicker(t);
  }
}
