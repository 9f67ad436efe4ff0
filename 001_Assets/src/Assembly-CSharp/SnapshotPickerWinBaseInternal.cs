/*
 * Builds a list of snapshot entries by cloning a template item under the template's parent. The
 * clones are tracked so that Clear can destroy them, and the clear button is forwarded to
 * OnClickClear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SnapshotPickerWinBaseInternal : MonoBehaviour
{
    public SnapshotPickerWinBaseInternal()
    {
    }

    public SnapshotPickerItemBaseInternal Template;

    public Text Title;

    public Action OnClickClear;

    private readonly List<GameObject> _built = new List<GameObject>();

    public void ClickClearButton()
    {
        this.OnClickClear();
    }

    public void Clear()
    {
        foreach (GameObject gameObject in this._built)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        // Emptying the list after destroying its objects keeps a later Clear from touching objects
        // that are already destroyed.
        this._built.Clear();
    }

    public void AddItem(Texture2D icon, string iconName, Action onClick)
    {
        Transform parent = this.Template.transform.parent;
        // The template itself is never changed; each clone is activated explicitly, so the
        // template can stay inactive.
        GameObject gameObject = UnityEngine.Object.Instantiate(this.Template.gameObject);
        gameObject.transform.SetParent(parent, false);
        SnapshotPickerItemBaseInternal component = gameObject.GetComponent<SnapshotPickerItemBaseInternal>();
        component.Icon.texture = icon;
        component.Name.text = iconName;
        component.OnClickAction = onClick;
        gameObject.SetActive(true);
        this._built.Add(gameObject.gameObject);
    }
}
