/*
 * Holds a piece of room furniture's identity, placement settings and a string key/value store, and
 * converts its transform and that store to and from an integer-keyed dictionary. In Awake, a piece
 * with no UUID takes one from ObjectDatabase if the database knows the object. Otherwise it
 * disables its enabled ScriptingRuntimeBaseInternal children until LocalID is assigned, which
 * re-enables them. Serialise also records the current transform, so HasChanged reports movement
 * since the last Serialise call. SetFromNetwork applies a transform only when the incoming id
 * matches, replaces SavedData, then calls apply on each ServerExternalObject.
 */
using App;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("")]
public class RoomFurnitureBaseInternal : MonoBehaviour
{

    /// <summary>
    /// Only SetDirty sets this flag, and nothing in this class clears it.
    /// </summary>
    internal bool Dirty { get; private set; } //needsupdating
    public void SetDirty()
    {
        this.Dirty=true;
    }


    /// <summary>
    /// Fails with a message when no placement flag is ticked or MainCollider is unset. On success
    /// error is an empty string, not null.
    /// </summary>
    public bool Validate(out string error)
    {
        if (!this.PlaceOnCeiling && !PlaceOnFloor && !PlaceOnWalls)
        {
            error = "Furniture must have one placement mode tickbox selected.";
            return false;
        }

        if (MainCollider == null)
        {
            error = "Main collider on furniture cannot be empty.";
            return false;
        }

        error = "";
        return true;
    }


    // --  Multiplayer Logic (ish)

    internal string LocalID
    {
        get
        {
            if (UUID == null)
                Debug.LogError("Warning: Furniture Local ID is null?");
            return UUID;
        }
        // Assigning the id ends the wait started in Awake: the disabled scripts are re-enabled
        // once and the list is cleared, so later assignments re-enable nothing.
        set
        {
            UUID = value;
            if (_restore != null)
            {
                if (_restore.Count > 0)
                {
                    foreach (ScriptingRuntimeBaseInternal scriptingRuntime in _restore)
                    {
                        scriptingRuntime.enabled = true;
                    }
                    _restore.Clear();
                }
            }
        }
    }

    internal string UUID;
    internal string ItemName;
    internal int GameItemID;
    internal int PlayerItemID;
    internal string PrefabPath;

    internal Dictionary<string, string> SavedData = new Dictionary<string, string>();
    
    public void Awake()
    {
        // The `if` on ObjectDatabase.Instance has no braces and governs the whole if/else below,
        // so with no database instance nothing is looked up or disabled.
        if (UUID == null)
        {
            if (ObjectDatabase.Instance != null)

                if (ObjectDatabase.Instance.ContainsObject(this.gameObject))
                {
                    UUID = ObjectDatabase.Instance[this.gameObject];
                    Debug.Log("Furniture Awaked: get uuid form ObjectDatabase " + UUID);
                }
                else
                {
                    // Only scripts enabled at this moment are recorded, so scripts that start
                    // disabled remain disabled after LocalID is set.
                    _restore = (from c in this.gameObject.GetComponentsInChildren<ScriptingRuntimeBaseInternal>()
                                where c.enabled
                                select c).ToList();
                    
                    Debug.Log("Furniture Awaked: _restore count = " + ((_restore == null) ? 0 : _restore.Count()) + this.gameObject.name);
                    
                    foreach (ScriptingRuntimeBaseInternal scriptingRuntime in _restore)
                    {
                        scriptingRuntime.enabled = false;
                        
                    }
                }
            
        }

        // Tracking happens whether or not a UUID was found.
        WorldManager.TrackSpawnedObject(this.gameObject);
    }

    // --  End of Multiplayer now back to regular Furni code



    [HeaderAttribute("Placement")]
    public bool PlaceOnFloor;
    public bool PlaceOnWalls;
    public bool PlaceOnCeiling;

    [HeaderAttribute("Collider")]
    public bool OnlyEnableColliderDuringEditing;
    public Collider MainCollider;

    [HeaderAttribute("Transform Controls")]
    public bool AllowScale;

    [HeaderAttribute("Appearance")]
    public Transform IconPosition;

    /// <summary>
    /// Snapshot written by Serialise and compared by HasChanged.
    /// </summary>
    private Vector3 lastPosition = Vector3.zero;
    private Quaternion lastRotation = Quaternion.identity;
    private Vector3 lastScale = Vector3.one;


    static readonly RaycastHit[] Hits = new RaycastHit[32];



    List<ScriptingRuntimeBaseInternal> _restore;

    /// <summary>
    /// Keys 0–5 hold the UUID, then position, rotation and scale as float arrays, then SavedData
    /// keys and values as parallel arrays; a Dictionary enumerates Keys and Values in matching
    /// order, so index i pairs them.
    /// </summary>
    public Dictionary<object, object> Serialise()
    {
        lastPosition = transform.position;
        lastRotation = transform.rotation;
        lastScale = transform.localScale;

        // External-object export runs before SavedData is copied into the result.
        RefreshExternalObjects();

        return new Dictionary<object, object>()
        {
            { 0, UUID },
            { 1, Vector3Utils.ToFloatArray(transform.position) },
            { 2, Vector3Utils.ToFloatArray(transform.rotation) },
            { 3, Vector3Utils.ToFloatArray(transform.localScale) },
            { 4, SavedData.Keys.ToArray() },
            { 5, SavedData.Values.ToArray() }
        };
    }

    public void RefreshExternalObjects()
    {
        ServerExternalObject[] _objs = this.GetComponents<ServerExternalObject>();
        if (_objs == null)
            return;
        foreach (ServerExternalObject _Obj in _objs)
        {
            if (_Obj.useExtenalObjectYN)
                _Obj.onExtenalObjecParsExport();
        }
    }



    public void SetFromNetwork(IDictionary<object, object> savedInfo)
    {
        // The transform is applied only if all four entries exist and entry 0 equals this UUID; a
        // mismatched id still lets the saved-data block below run.
        if (savedInfo.ContainsKey(0) && savedInfo.ContainsKey(1) && savedInfo.ContainsKey(2) && savedInfo.ContainsKey(3))
        {
            string uid = savedInfo[0] as string;
            float[] pos = savedInfo[1] as float[];
            float[] rot = savedInfo[2] as float[];
            float[] scale = savedInfo[3] as float[];

            if (UUID == uid)
            {
                transform.position = Vector3Utils.ArrayToVector(pos);
                transform.rotation = Vector3Utils.ArrayToQuaternion(rot);
                transform.localScale = Vector3Utils.ArrayToVector(scale);
            }
        }

        if(savedInfo.ContainsKey(4) && savedInfo.ContainsKey(5)) // saved data for the external objects e.g. UIs
        {
            string[] keys = savedInfo[4] as string[];
            string[] values = savedInfo[5] as string[];
            // On a length mismatch SavedData and external objects are left untouched; duplicate
            // keys keep the later value.
            if (keys.Length == values.Length)
            {
                SavedData.Clear();
                for (int i = 0; i < keys.Length; i++)
                {
                    var key = keys[i];
                    var value = values[i];
                    SavedData[key] = value;
                }

                ServerExternalObject[] _objs = this.GetComponents<ServerExternalObject>();
                if (_objs == null)
                    return;
                // Unlike export, apply is called on every component regardless of
                // useExtenalObjectYN.
                foreach (ServerExternalObject _Obj in _objs)
                {
                    _Obj.onExtenalObjecParsApply();
                }
            }
        }
    }

    //Applies stand rules given a hit result, focus and placement position
    public void PlaceFromRules(RaycastHit possibleHit, RoomFloorBaseInternal floor)
    {
        // Moves the piece to the hit point and aligns it to the surface normal. A wall-only piece
        // points forward along the normal; any piece with PlaceOnFloor, or ceiling-only, points up
        // along it. For example, with both wall and floor ticked, up = normal.
        RoomFurnitureBaseInternal _furniture = this;

        RaycastHit? hitPoint = null;
        Vector3 rotationVector = Vector3.up;
        bool shouldRotate = true;

        hitPoint = possibleHit;
        rotationVector = possibleHit.normal;

        if (_furniture.PlaceOnWalls)
            shouldRotate = false;

        bool placingOnFloor = false;
        if (_furniture.PlaceOnFloor)
        {
            shouldRotate = true;
            placingOnFloor = true;
        }

        if (hitPoint != null)
        {
            _furniture.transform.position = hitPoint.Value.point;
            if (shouldRotate)
                _furniture.transform.up = rotationVector;
            else
                _furniture.transform.forward = rotationVector;
        }
    }

    public bool HasChanged()
    {
        // Unity's == on Vector3 and Quaternion is approximate, so tiny drift does not count as a
        // change.
        if (transform.position != lastPosition) return true;
        if (lastRotation != transform.rotation) return true;
        return lastScale != transform.localScale;
    }

    public void Disposal()
    {
        // Destroy takes effect at the end of the current frame, not immediately.
        Destroy(gameObject);
    }
}
