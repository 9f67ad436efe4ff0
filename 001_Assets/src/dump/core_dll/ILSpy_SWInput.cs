/*
 * Wraps Unity's legacy Input so gameplay reads zero or false while a UI input field has focus.
 * Keyboard axes are scaled by KeyboardInputSensitivity and mouse axes by MouseInputSensitivity.
 * Vertical and Horizontal take the VR movement axis instead when the platform check passes and a
 * VRManager instance exists. LeftRightChord ignores input-field focus.
 */
using App;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using Object = UnityEngine.Object;

public static class SWInput
{
  public static float GetAxis(string axis)
  {
    return SWInput.IsInputFieldFocused() ? 0.0f : (Input.GetAxis(axis) * GlobalSettings.KeyboardInputSensitivity);
  }

  public static bool GetButton(string button)
  {
    return !SWInput.IsInputFieldFocused() && Input.GetButton(button);
  }

  public static bool LeftRightChord
  {
    // True only while mouse buttons 0 and 1 are both held, even while typing.
    get => Input.GetMouseButton(0) && Input.GetMouseButton(1);
  }

  public static float MouseX
  {
    get
    {
      return !SWInput.IsInputFieldFocused() ? Input.GetAxis("Mouse X") * GlobalSettings.MouseInputSensitivity : 0.0f;
    }
  }

  public static float MouseY
  {
    get
    {
      return !SWInput.IsInputFieldFocused() ? Input.GetAxis("Mouse Y") * GlobalSettings.MouseInputSensitivity : 0.0f;
    }
  }

  public static float Vertical
  {
    get
    {
      float num = Input.GetAxis("Vertical") * GlobalSettings.KeyboardInputSensitivity;
      // The VR value replaces the keyboard value outright, so no sensitivity is applied to it, but
      // the focus check below still zeroes it.
      if (PlatformChecks.GetPlatformAppId() && (Object) VRManager.Instance != (Object) null)
        num = VRManager.Instance.MovementAxis.y;
      return !SWInput.IsInputFieldFocused() ? num : 0.0f;
    }
  }

  public static float Horizontal
  {
    get
    {
      float num = Input.GetAxis("Horizontal") * GlobalSettings.KeyboardInputSensitivity;
      if (PlatformChecks.GetPlatformAppId() && (Object) VRManager.Instance != (Object) null)
        num = VRManager.Instance.MovementAxis.x;
      return !SWInput.IsInputFieldFocused() ? num : 0.0f;
    }
  }

  public static float Depth
  {
    get
    {
      return !SWInput.IsInputFieldFocused() ? Input.GetAxis("Depth") * GlobalSettings.KeyboardInputSensitivity : 0.0f;
    }
  }

  private static bool IsInputFieldFocused() => UIBaseInternal.InputFieldFocused;
}
