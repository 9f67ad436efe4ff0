/*
 * Holds a serializable flag and transform that the inspector can set for an in-world vendor
 * preview.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik.Commerce;

[System.Serializable] public class VendorInworldPreview
{
    public bool UseInworldPreview;
    public Transform PreviewGameObject;
    
}
