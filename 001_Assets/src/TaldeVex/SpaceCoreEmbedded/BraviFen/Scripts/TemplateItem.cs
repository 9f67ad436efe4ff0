/*
 * Drives a clickable avatar preview that stays out of sight until its look has loaded, then
 * reveals it with a hologram sweep. Start adds a ClickableBaseInternal that raises OnClick and
 * shifts the object 100 units down and back; LoadAvatar attaches an AvatarLoaderBaseInternal whose
 * OnLoad calls OnLoadAppearance, which starts SpawnEffectRoutine. The routine moves the object
 * back and swaps the renderers' materials for copies on LoadingMaterial's shader. It then raises a
 * height cutoff and the LoadingFX object over two seconds and puts the originals back from _block.
 * The static _lastSpawnTime is shared by all instances, so reveals start at least one second
 * apart.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("")]
public abstract class PickableTemplateBaseInternal : MonoBehaviour
{
    [HideInInspector]
    public int TemplateID;

    public int PlayerOutfitID;

    public GameObject LoadingFX;
    public Material LoadingMaterial;

    private AvatarLoaderBaseInternal _appearance;
    /// <summary>
    /// Original materials keyed by renderer instance ID, saved before the swap so RestoreMaterials
    /// can put them back; cleared on each LoadAvatar.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<int, Material[]> _block = new System.Collections.Generic.Dictionary<int, Material[]>();
    private GameObject _loadingFX;
    private static float _lastSpawnTime;

    public virtual event Action<PickableTemplateBaseInternal> OnClick;

    public void Start()
    {
        var clickable = gameObject.AddComponent<ClickableBaseInternal>();
        clickable.Tooltip = "Select this avatar";
        clickable.OnClick = () => {
            if (OnClick != null) OnClick(this);
        };

        // Offsets y and z by -100. SpawnEffectRoutine adds the same 100 back, so the two must stay
        // paired or the avatar ends up displaced.
        transform.position = new Vector3(transform.position.x, transform.position.y - 100, transform.position.z - 100);
    }

    public void LoadAvatar()
    {
        _block.Clear();
        // If both IDs are zero or negative, nothing loads, OnLoadAppearance never runs and the
        // object stays in its offset position. PlayerOutfitID wins when both are set.
        if (PlayerOutfitID > 0 || TemplateID > 0)
        {
            _appearance = gameObject.AddComponent<AvatarLoaderBaseInternal>();
            _appearance.OnLoad += OnLoadAppearance;
            
            if (PlayerOutfitID > 0)
            {
                _appearance.LoadPlayerOutfit(PlayerOutfitID, null, true, true);
            }
            else if (TemplateID > 0)
            {
                _appearance.LoadTemplate(TemplateID, null, true);
            }
        }
    }

    public void PlaySelectedAnimation()
    {
        var anim = GetComponentInChildren<AvatarAnimatorBaseInternal>();
        if (anim == null) return;

        anim.ForceIdle();
    }

    public void OnDrawGizmos()
    {
        if (Application.isPlaying) return;

        // Player
        Gizmos.color = Color.gray;
        // Edit-mode placeholder: a 2-unit tall body standing on the pivot, plus a small cube at
        // head height pushed along forward to show which way the avatar faces.
        Gizmos.DrawCube(transform.position + new Vector3(0, 1f), new Vector3(0.5f, 2f, 0.5f));

        Gizmos.DrawCube(transform.position + new Vector3(0, 1.75f) + transform.forward * 0.35f, new Vector3(0.25f, 0.25f, 0.25f));
        
        Gizmos.color = Color.white;
    }

    private IEnumerator SpawnEffectRoutine(GameObject root)
    {
        // Do not allow to spawn two avatars at once
        while (_lastSpawnTime + 1f > Time.time) yield return null;
        // The wait reads Time.time, so a routine started within one second of another yields frame
        // by frame until the gap has passed, then claims the slot.
        _lastSpawnTime = Time.time;

        transform.position = new Vector3(transform.position.x, transform.position.y + 100, transform.position.z + 100);

        var smr = root.GetComponentsInChildren<SkinnedMeshRenderer>();
        var mr = root.GetComponentsInChildren<MeshRenderer>();
        var material = new System.Collections.Generic.List<Material>();

        foreach (var r in smr)
        {
            UpdateSkinnedRendererMaterials(r);
            // r.materials now returns the loading copies just assigned, so the sweep below drives
            // those copies and not the saved originals.
            material.AddRange(r.materials);
        }
        
        foreach (var r in mr)
        {
            UpdateMeshRendererMaterials(r);
            material.AddRange(r.materials);
        }

        // Instantiate loading FX
        if (LoadingFX != null)
        {
            _loadingFX = App.ObjectSpawner.FillArray(LoadingFX, transform.position + new Vector3(0f, 0f, 0f), transform.rotation);
        }

        // Without a LoadingFX prefab or a spawned object, the routine stops here and the renderers
        // keep their loading materials.
        if (_loadingFX == null)
        {
            Debug.LogError("Unable to find Loading FX item");
            yield break;
        }

        var fxTime = 0f;
        var destroyedFX = false;

        while (true)
        {
            // The cutoff rises one unit per second from the object's y. At fxTime 1.5, particle
            // emission and lights are switched off, and after 2 s the loop ends with the cutoff
            // about 2 units up.
            var yPos = fxTime * 1f;
            foreach (var m in material) m.SetFloat("_yMaxHeight", transform.position.y + yPos);
            if (_loadingFX == null) break;
            _loadingFX.transform.position = new Vector3(transform.position.x, transform.position.y + yPos, transform.position.z);

            if (yPos >= 1.5f && !destroyedFX)
            {
                destroyedFX = true;
                var emitters = _loadingFX.GetComponentsInChildren<ParticleEmitter>();
                foreach (var e in emitters) e.emit = false;

                var lights = _loadingFX.GetComponentsInChildren<Light>();
                foreach (var l in lights) l.enabled = false;
            }

            fxTime += Time.deltaTime;
            if (fxTime > 2f) break;
            yield return null;
        }
        
        foreach (var r in mr) RestoreMaterials(r);
        foreach (var r in smr) RestoreMaterials(r);

        // The FX object is kept for three more seconds after the materials are restored, then
        // destroyed.
        yield return new WaitForSeconds(3);
        Destroy(_loadingFX);
        yield return null;
    }

    private void UpdateMeshRendererMaterials(MeshRenderer rend)
    {
        var materials = rend.materials;
        _block[rend.GetInstanceID()] = materials;
        var loadingMaterials = CreateLoadingMaterials(materials);
        rend.materials = loadingMaterials;
    }

    private void UpdateSkinnedRendererMaterials(SkinnedMeshRenderer rend)
    {
        var materials = rend.materials;
        _block[rend.GetInstanceID()] = materials;
        var loadingMaterials = CreateLoadingMaterials(materials);
        rend.materials = loadingMaterials;
    }

    private Material[] CreateLoadingMaterials(Material[] source)
    {
        var materials = new Material[source.Length];
        for (int i = 0; i < materials.Length; i++)
        {
            // Each copy keeps the source material's properties but takes LoadingMaterial's shader
            // and its rim, detail texture and hologram values.
            var m = new Material(source[i]);
            m.shader = LoadingMaterial.shader;
            m.SetColor("_RimColor", LoadingMaterial.GetColor("_RimColor"));
            m.SetTexture("_DetailTex", LoadingMaterial.GetTexture("_DetailTex"));
            m.SetFloat("_RimPower", LoadingMaterial.GetFloat("_RimPower"));
            m.SetFloat("_HoloStrength", LoadingMaterial.GetFloat("_HoloStrength"));
            materials[i] = m;
        }
        return materials;
    }

    private void RestoreMaterials(MeshRenderer rend)
    {
        if (_block.ContainsKey(rend.GetInstanceID()))
        {
            rend.materials = _block[rend.GetInstanceID()];
        }
    }

    private void RestoreMaterials(SkinnedMeshRenderer rend)
    {
        if (rend != null)
        {
            if (_block.ContainsKey(rend.GetInstanceID()))
            {
                rend.materials = _block[rend.GetInstanceID()];
            }    
        } else
        {
            Debug.LogWarning("Unable to restore materials, renderer was destroyed.");
        }
    }

    private void OnLoadAppearance()
    {
        StartCoroutine(SpawnEffectRoutine(_appearance.Skeleton));

        var collider = GetComponent<BoxCollider>();
        // Needs a BoxCollider on the same object; a centre y of 0.9 puts the bottom of the
        // 1.8-unit box on the pivot.
        collider.size = new Vector3(0.5f, 1.8f, 0.5f);
        collider.center = new Vector3(0f, collider.size.y / 2f, 0f);
    }
}
