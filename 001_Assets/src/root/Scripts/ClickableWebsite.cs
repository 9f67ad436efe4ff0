/*
 * Adds a clickable at start whose click opens URL, passing false for both flags of OpenURL.
 */
using App;
using UnityEngine;

[AddComponentMenu("")]
public class ClickableWebsiteBaseInternal
    : MonoBehaviour
{
    public string URL;

    public ClickableWebsiteBaseInternal()
        {
        }

    public void Start()
    {
        // The Clickable is added in code, so the tooltip and callback are wired at runtime.
        var clickable = gameObject.AddComponent<ClickableBaseInternal>();
        clickable.OnClick = OnClick;
        clickable.Tooltip = "Open this website";
    }

    public void OnClick()
    {
        UIBaseInternal.OpenURL(URL, false, false);
    }
}
