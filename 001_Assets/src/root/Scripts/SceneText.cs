/*
 * Adds a clickable with a "Read this object" tooltip at start. Title and Text hold inspector-set
 * content, and Text is edited in a ten-line box.
 */
using App;
using UnityEngine;

[AddComponentMenu("")]
public class SceneTextBaseInternal
    : MonoBehaviour
{
    public string Title;

    [Multiline(10)]
    public string Text;

    public SceneTextBaseInternal()
        {
        }

    public void Start()
    {
        var clickable = gameObject.AddComponent<ClickableBaseInternal>();
        clickable.OnClick = OnClick;
        clickable.Tooltip = "Read this object";
    }

    private void OnClick()
    {
    }
}
