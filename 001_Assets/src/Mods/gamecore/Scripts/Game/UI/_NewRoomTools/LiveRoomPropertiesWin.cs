/*
 * Inspector panel that mirrors a target's world position, Euler rotation and local scale in nine
 * text fields and writes edited values back. Show sets the target and opens the panel. Update
 * refreshes the fields each frame and hides the panel once the target is destroyed. ApplyUpdate
 * parses all nine fields into the transform.
 */
using App;
using UnityEngine;
using UnityEngine.UI;

public class LiveRoomPropertiesWin : MonoBehaviour
{

    public InputField PosX;
    public InputField PosY;
    public InputField PosZ;

    public InputField RotX;
    public InputField RotY;
    public InputField RotZ;

    public InputField ScaleX;
    public InputField ScaleY;
    public InputField ScaleZ;

    public Transform TargetTransform;

    public void Show(GameObject target)
    {
        TargetTransform = target.transform;
        gameObject.SetActive(true);
    }
    
    bool AnyFieldHasFocus()
    {
        return PosX.isFocused || PosY.isFocused || PosZ.isFocused ||
               RotX.isFocused || RotY.isFocused || RotZ.isFocused ||
               ScaleX.isFocused || ScaleY.isFocused || ScaleZ.isFocused;
    }
    
    void Update()
    {
        // If target is destroyed, hide
        if (TargetTransform == null)
        {
            gameObject.SetActive(false);
            return;
        }
        
        // Update The UI
        if (!AnyFieldHasFocus())
        {
            PosX.text = TargetTransform.position.x.ToString("F6");
            PosY.text = TargetTransform.position.y.ToString("F6");
            PosZ.text = TargetTransform.position.z.ToString("F6");
        
            // eulerAngles comes back normalised to the 0–360 range, so a rotation entered as -90
            // reads back as 270.
            RotX.text = TargetTransform.eulerAngles.x.ToString("F6");
            RotY.text = TargetTransform.eulerAngles.y.ToString("F6");
            RotZ.text = TargetTransform.eulerAngles.z.ToString("F6");
        
            ScaleX.text = TargetTransform.localScale.x.ToString("F6");
            ScaleY.text = TargetTransform.localScale.y.ToString("F6");
            ScaleZ.text = TargetTransform.localScale.z.ToString("F6");
        }
    }

    public void ApplyUpdate()
    {
        // float.Parse throws on empty or non-numeric text and uses the current culture's decimal
        // separator.
        TargetTransform.position = new Vector3(float.Parse(PosX.text), float.Parse(PosY.text), float.Parse(PosZ.text));
        TargetTransform.eulerAngles = new Vector3(float.Parse(RotX.text), float.Parse(RotY.text), float.Parse(RotZ.text));
        TargetTransform.localScale = new Vector3(float.Parse(ScaleX.text), float.Parse(ScaleY.text), float.Parse(ScaleZ.text));
    }

}
