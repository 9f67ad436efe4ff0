/*
 * Holds the editable parts of one room floor (its name, camera focus, settings, lights and
 * materials) as inspector-set data, and checks that data with Validate. Validate runs its checks
 * in a fixed order: name, then focus, then settings, lights and materials. It stops at the first
 * failure, returning false with a readable reason; on success the reason is empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using App;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RoomFloorBaseInternal : MonoBehaviour
{

    public string Name;
    public string Description;

    [HeaderAttribute("Furniture Quick Placement")]
    public Collider[] PlacementColliders;

    [HeaderAttribute("Camera and Focus")]
    public Transform Focus;
    public float DefaultZoomFromFocus = 8f;
    public BoxCollider ConstrainFocusToArea;

    [HeaderAttribute("Subletting")]
    public bool ShowSubletInterface;
    public int SubletID = 1;
    
    [HeaderAttribute("Configurable Buttons")]
    public RoomSettingBaseInternal[] Settings;

    [HeaderAttribute("Lighting Controls")]
    public RoomLightBaseInternal[] Lights;

    [HeaderAttribute("Material Controls")]
    public RoomMaterialBaseInternal[] Materials;

    internal List<RoomFurnitureBaseInternal> Furniture = new List<RoomFurnitureBaseInternal>();
    List<GameObject> _loadedFurniture = new List<GameObject>(); 
    
    internal int Owner { get; set; }

    internal int FilesizeAssigned { get; set; }
    internal int FilesizeUsed { get; set; }

    [NetworkGUID]
    [HeaderAttribute("Network ID")]
    public string ID = Guid.NewGuid().ToString("N");

    internal SerializedFloor FloorData;

    public void Start()
    {
        
    }

    /// <summary>
    /// Returns only the first problem found, so a floor with several faults needs repeated runs to
    /// surface each one.
    /// </summary>
    public bool Validate(out string reason)
    {
        if (string.IsNullOrEmpty(Name))
        {
            reason = transform.name + " has a un-named Room Floor";
            return false;
        }
        
        if (Focus == null)
        {
            reason = transform.name + " has a floor " + Name + " which does not have a focus.";
            return false;
        }
        
        foreach (RoomSettingBaseInternal _setting in Settings)
        {
            if (string.IsNullOrEmpty(_setting.ID))
            {
                reason = Name + "'s " + _setting.Name + " is missing an ID";
                return false;
            }

            // Skips the entry itself by reference and then compares IDs, so two settings carrying
            // the same ID are caught. The one earlier in the array is reported, since the loop
            // reaches it first.
            if (Settings.Any(a => a != _setting && a.ID == _setting.ID))
            {
                reason = Name + "'s " + _setting.Name + " shares a duplicate ID with another Room Setting";
                return false;
            }
        }
        
        foreach (RoomLightBaseInternal _light in Lights)
        {
            if (string.IsNullOrEmpty(_light.ID))
            {
                reason = Name + "'s " + _light.Name + " is missing an ID";
                return false;
            }

            if (Lights.Any(a => a != _light && a.ID == _light.ID))
            {
                reason = Name + "'s " + _light.Name + " shares a duplicate ID with another Room Light";
                return false;
            }
        }
        
        foreach (RoomMaterialBaseInternal _material in Materials)
        {
            if (string.IsNullOrEmpty(_material.ID))
            {
                reason = Name + "'s " + _material.Name + " is missing an ID";
                return false;
            }

            if (Materials.Any(a => a != _material && a.ID == _material.ID))
            {
                reason = Name + "'s " + _material.Name + " shares a duplicate ID with another Room Material";
                return false;
            }
        }
        
        // The out parameter must be set on every path; success leaves it empty.
        reason = "";
        return true;
    }
    
}
