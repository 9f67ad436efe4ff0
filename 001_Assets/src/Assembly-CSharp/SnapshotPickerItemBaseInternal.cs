/*
 * Picker entry with an icon and a label; clicking it invokes the action its window assigned in
 * AddItem.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SnapshotPickerItemBaseInternal : MonoBehaviour
{
    public SnapshotPickerItemBaseInternal()
    {
    }

    public Action OnClickAction;

    public RawImage Icon;

    public Text Name;

    public void OnClick()
    {
        this.OnClickAction();
    }
}
