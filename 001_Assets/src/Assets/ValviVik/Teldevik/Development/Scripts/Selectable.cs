/*
 * Highlights a clicked object by swapping all its renderer materials for one shared selection
 * material. The static Selected slot keeps at most one object highlighted through this class.
 */
using UnityEngine;

[AddComponentMenu("")]
public class SelectableBaseInternal : ClickableBaseInternal
{
    protected new static SelectableBaseInternal Selected;

    private Material[] _oldMaterials;
    private Material[] _newMaterials;

    // Use this for initialization
    public new void Start()
    {
        // Originals are kept to restore on deselection; the replacement array matches their length
        // so every material slot is covered.
        _oldMaterials = GetComponent<Renderer>().materials;
        var selMat = App.AssetLoader.LoadResourceAsset<Material>("Materials/Selectable");
        _newMaterials = new Material[_oldMaterials.Length];
        for (int i = 0; i < _newMaterials.Length; i++)
        {
            _newMaterials[i] = selMat;
        }
        base.Start();
        // Click restores the previous selection before highlighting this one.
        OnClick = Click;
    }

    private void Click()
    {
        if (Selected != null)
            Selected.Deselect();
        if (Selected != this)
        {
            Selected = this;
            Select();
        }
    }

    private void Deselect()
    {
        GetComponent<Renderer>().materials = _oldMaterials;
    }

    private void Select()
    {
        GetComponent<Renderer>().materials = _newMaterials;
    }
}
