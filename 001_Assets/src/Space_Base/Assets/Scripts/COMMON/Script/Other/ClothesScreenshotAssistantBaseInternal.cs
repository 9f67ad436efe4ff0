/*
 * Renders icon images of clothing items. Setup hands over a list of items, and the next Update
 * starts one coroutine for that list and clears it. For each item, the coroutine waits for the
 * item's pattern data and builds a statue from a skeleton template and an animation. It dresses
 * the statue in the item, waits up to 30 seconds for the avatar loader to report it optimised, and
 * applies the store's background and overlay. Then, for each pattern, it swaps in the pattern
 * texture, frames the main camera around the model with SetupForScreenshot and writes a 512-pixel
 * JPEG through Snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class ClothesScreenshotAssistantBehaviourBaseInternal : MonoBehaviour {

    public int MaleTID;
    public int FemaleTID;
    public int[] SkeletonTemplates;
    public Material MannequinMaterial;
    public RawImage ForegroundImage;

    //Store-specific settings for how to build the screenshot
    public StoreSetup[] StoreData;
    //Animation setups - chosen by the slots of the item
    public AnimSetup[] AnimData;


    [Serializable]
    public class StoreSetup {
        public int StoreID;
        public Texture2D BackgroundImage;
        public Font ForegroundFont;
        public Texture2D OverlayImage;
    }

    [Serializable]
    public class ItemSetup {
        public int ItemID;
        public Gender Gender;
        public int Skeleton;
        public int StoreID;
        public int[] Slots;
        public string BoneName;
        public string PrefabPath;
    }

    [Serializable]
    public class AnimSetup {
        public int[] SlotIDs;
        public Gender Gender;
        public AnimationClip Clip;
        public float Priority = 1f;
    }

    /// <summary>
    /// Non-null means a batch is waiting for the next Update to start it.
    /// </summary>
    private ItemSetup[] _items;

    public void Setup(ItemSetup[] items) {
        _items = items;
    }

    public void Update() {
        if(_items != null) {
            // The list is cleared right after starting, so each Setup call starts exactly one
            // coroutine.
            var p = StartCoroutine(SnapshotClothesRoutine(_items));
            _items = null;
        }
    }

    private IEnumerator SnapshotClothesRoutine(ItemSetup[] items) {

        foreach (var item in items) {

            // The flag becomes true once the pattern callback has run. The loop below polls it
            // every 0.1 seconds.
            bool waiting = false;
            GameItemPatterns foundPatterns = null;

            AppBootstrap.RequestItemPatterns(item.ItemID, (patterns) => {
                foundPatterns = patterns; 
                waiting = true;
            });

            Debug.Log("Item " + item.ItemID + 
                " - Screenshotting against " + item.Gender + 
                " skeleton " + item.Skeleton);

            while (waiting == false) {
                yield return new WaitForSeconds(0.1f);
            }

            Debug.Log("Retrieved patterns; " + foundPatterns.Count);
            if(foundPatterns.Count == 0) {
                Debug.LogWarning("No Patterns for Item #" + item.ItemID + ", skipping");
                continue;
            }

            GameObject go = new GameObject();
            go.transform.position = Vector3.zero;
            go.transform.rotation = Quaternion.identity;
            StatueBaseInternal sbi = go.AddComponent<StatueBaseInternal>();
            sbi.WaitToOptimise = true;
            // Item.Skeleton indexes SkeletonTemplates; an index at or beyond its length skips the
            // item.
            if(SkeletonTemplates.Length > item.Skeleton) {
                sbi.BaseTemplateID = SkeletonTemplates[item.Skeleton];
            } else {
                Debug.LogWarning("No skeleton found for item " + item.ItemID + " which skeleton is " + item.Skeleton);
                continue;
            }
            // Each AnimSetup scores its Priority if the item's slots contain its first slot ID,
            // and 0 otherwise. The highest score wins: matching priorities 1 and 2 pick the 2. If
            // nothing matches, every score is 0 and the stable ordering keeps the first AnimData
            // entry.
            sbi.Animation = AnimData.OrderByDescending((a) => {
                if (item.Slots.Contains(a.SlotIDs[0])) return a.Priority;
                return 0;
            }).First().Clip;

            Debug.Log("Found Animation; " + sbi.Animation.name);

            //Set up the "Mannequin"
            for(int i = 0; i < 30; i++) { yield return null; }
            
            Material mainForegroundMaterial = null;

            Color[] colours = new Color[] {
                Color.white,
                Color.black,
                Color.grey
            };

            // Only the first pattern decides whether colours are passed; without colour slots an
            // empty array is used.
            Color[] usedColoursForPattern = foundPatterns[0].ColourSlots > 0 ? colours : new Color[]{};

            //Wear the item to be screenshotted
            PlayerClothesItem pci = new PlayerClothesItem() {
                ItemID = item.ItemID,
                Appearance = new ClothesCustomisationData() {
                    Colors = usedColoursForPattern,
                    DecalID = 0,
                    NormalPath = foundPatterns[0].Normal,
                    TexturePath = foundPatterns[0].TextureURL
                },
                BoneName = item.BoneName,
                Category = "",
                Skeleton = item.Skeleton,
                Name = "Item",
                PlayerItemID = 0,
                PrefabURL = item.PrefabPath,
                Slots = new ValidClothingSlots[0]
            };

            AvatarLoaderBaseInternal al = sbi.GetComponentInChildren<AvatarLoaderBaseInternal>();
            // The loader must have finished loading the base avatar before an item can be added.
            while (!al.Loaded) { yield return null; }
            GameObject usedGameObject = null;
            // Reset so that the timeout loop below waits for Optimised to become true again after
            // the item is added.
            al.Optimised = false;
            al.ManuallyAddItem(pci, (result) => {
                usedGameObject = result.GameObject;
                mainForegroundMaterial = result.MainMaterial;
            }, "", null, false, true);
            sbi.SkipMaterialChangeID = item.ItemID;

            float start = Time.time;
            bool timedOut = false;
            while (al.Optimised == false) {
                // After 30 seconds without optimisation, the statue is destroyed and the item is
                // skipped.
                if(start + 30f < Time.time) {
                    Debug.LogWarning("Warning - item " + item.ItemID + " cannot be loaded within 30 seconds?");
                    Destroy(go);
                    timedOut = true;
                    break;
                }
                yield return null;
            }
            if (timedOut) continue;

            //Find background image to use
            StoreSetup store = StoreData.OrderByDescending((a) => {
                // A store with a matching StoreID scores 1. The stable ordering returns the first
                // matching store, or the first store when none match. The result is null only when
                // StoreData is empty.
                if (a.StoreID == item.StoreID) return 1; return 0;
            }).FirstOrDefault();

            if(store != null) {
                if(store.BackgroundImage != null) {
                    //Apply background to the skybox
                    Material skybox = RenderSettings.skybox;
                    // The skybox material is copied first, so the background texture is set on the
                    // copy and not on the original material.
                    RenderSettings.skybox = UnityEngine.Object.Instantiate(skybox);
                    Material useSkyboxMaterial = RenderSettings.skybox;
                    useSkyboxMaterial.mainTexture = store.BackgroundImage;
                }
                if(store.OverlayImage != null) {
                    ForegroundImage.texture = store.OverlayImage;
                }
            }

            //Snapshot against every pattern available
            foreach(var pattern in foundPatterns) {
                // A pattern with an empty TextureURL keeps whatever texture the material already
                // has.
                if (!string.IsNullOrEmpty(pattern.TextureURL)) {
                    Debug.Log("Snapshotting Pattern #" + pattern.PatternID);
                    WWW www = new WWW(AppBootstrap.GetItemAssetUrl(pattern.TextureURL));
                    yield return www;
                    // Patterns with colour slots are recoloured with white, black and grey before
                    // being applied.
                    if(pattern.ColourSlots == 0) {
                        mainForegroundMaterial.mainTexture = www.texture;
                    } else {
                        mainForegroundMaterial.mainTexture = ShaderMaterials.RecolourTexture(www.texture, colours[0], colours[1], colours[2], null, false);
                    }
                }
                //Position camera and snapshot
                SetupForScreenshot(usedGameObject, 15.5f);
                // Writes GameItem_<item>_<pattern>.jpg at 512×512 pixels under the relative Assets
                // path.
                Snapshot("Assets\\Editor Project\\Publish\\icons\\GameItem_" + item.ItemID + "_" + pattern.PatternID + ".jpg", 512);
            }

            // The statue is destroyed only after every pattern of the item has been captured.
            Destroy(go);
        }

    }

    /// <summary>
    /// Points the main camera at a temporary square render texture, renders it, and saves the
    /// result as a JPEG at quality 90. The previously active texture and the camera's own target
    /// are put back afterwards. The size s defaults to 96 pixels.
    /// </summary>
    private static void Snapshot(string filename, int s = 96) {
        Camera cam = CameraManager.MainCamera;
        var width = s;
        var height = s;

        RenderTexture rt = new RenderTexture(width, height, 32, RenderTextureFormat.ARGB32);
        if (!rt.IsCreated()) rt.Create();

        RenderTexture previousRT = RenderTexture.active;
        RenderTexture previousCamRT = cam.targetTexture;
        cam.targetTexture = rt;
        RenderTexture.active = rt;
        cam.Render();

        Texture2D myTexture2D = new Texture2D(width, height, TextureFormat.RGB24, false);
        // ReadPixels copies from RenderTexture.active, which is why rt was made active before the
        // render.
        myTexture2D.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        myTexture2D.Apply();

        byte[] data = myTexture2D.EncodeToJPG(90);
        FileStream file = new FileStream(filename, FileMode.Create);
        file.Write(data, 0, data.Length);
        file.Close();

        RenderTexture.active = previousRT;
        cam.targetTexture = previousCamRT;
        rt.Release();
    }
    /// <summary>
    /// Frames g for the main camera. Its renderers' bounds are combined, and First throws if g has
    /// none. The camera is sized and rotated to pitch ang and yaw 140, then pulled back along its
    /// view direction.
    /// </summary>
    private static void SetupForScreenshot(GameObject g, float ang = 27.5f) {
        //Work out bounds to adjust camera height
        Renderer[] renderers = g.GetComponentsInChildren<Renderer>();
        Bounds bounds = renderers.First().bounds;
        foreach (Renderer r in renderers) {
            bounds.Encapsulate(r.bounds);
        }

        //Adjust camera size to fit
        float height = Mathf.Lerp(bounds.size.y, ObjectSpawner.GetLargestSide(bounds), 0.5f);
        // If the bounds are not inside the camera's frustum before it is moved, the height is
        // enlarged by 20%.
        if (!GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(CameraManager.MainCamera), bounds)) height *= 1.2f;
        // The orthographic size is the diagonal of a height×height square, halved, which equals
        // height/√2. For example, a height of 2 gives about 1.414.
        CameraManager.MainCamera.orthographicSize = Mathf.Sqrt(height * height + height * height) / 2f;
        CameraManager.MainCamera.transform.rotation = Quaternion.Euler(ang, 140, 0);


        //Snap camera back to fit
        float distance = bounds.size.magnitude * 0.5f / Mathf.Tan(CameraManager.MainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        Vector3 boundsCenter = bounds.center;
        CameraManager.MainCamera.transform.position = boundsCenter + CameraManager.MainCamera.transform.forward * distance * -1f;

        //Adjust to ensure corners are within the screen
        var corners = ObjectSpawner.GetCorners(bounds);
        // Each corner outside the screen vertically multiplies the height by 1.4 again, so two
        // such corners give 1.96×. Only y is tested, and the corners are not rechecked after
        // resizing.
        foreach (var i in corners) {
            var point = CameraManager.MainCamera.WorldToScreenPoint(i);
            if (point.y > CameraManager.MainCamera.pixelHeight || point.y < 0) {
                height *= 1.4f;
                CameraManager.MainCamera.orthographicSize = Mathf.Sqrt(height * height + height * height) / 2f;
            }
        }
    }
}
