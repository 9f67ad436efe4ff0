/*
 * Spawns copies of the element components found on this preset and its children. Each copy hangs
 * on the camera, the local player or one of the player's bones, as the element's mode says. Every
 * copy is kept in a list so Teardown can destroy them together. Setup clears earlier copies first,
 * so calling it twice leaves one set.
 */
using System.Collections.Generic;
using App;
using UnityEngine;

public class ScreenshotLayerBaseInternal : MonoBehaviour
{
    /// <summary>
    /// Owns the spawned copies. Entries are added before their mode is handled, so even a copy
    /// skipped below is still destroyed by Teardown.
    /// </summary>
    private readonly List<GameObject> _attachments = new List<GameObject>();

    [Comment("Attach child objects containing 'Screenshot Layer Element' components.")]
    public bool IgnoreMe;

    public Texture2D Thumbnail;

    internal void Setup()
    {
        Teardown();

        // GetComponentsInChildren also returns a matching component on this object itself.
        var elements = GetComponentsInChildren<ScreenshotLayerElementBaseInternal>();
        foreach (var element in elements)
        {
            var obj = Instantiate(element.gameObject);
            var layerElement = obj.GetComponent<ScreenshotLayerElementBaseInternal>();
            _attachments.Add(layerElement.gameObject);
            
            switch (layerElement.Mode)
            {
                case ScreenshotLayerElementBaseInternal.AttachPoint.Camera:
                    // Reparenting first and then setting local values makes the offsets relative
                    // to the new parent. Scale is forced to one so only the parent's scale
                    // applies.
                    layerElement.transform.parent = CameraManager.MainCamera.transform;
                    layerElement.transform.localPosition = layerElement.LocalOffset;
                    layerElement.transform.localEulerAngles = layerElement.LocalRotationOffset;
                    layerElement.transform.localScale = Vector3.one;
                    break;

                case ScreenshotLayerElementBaseInternal.AttachPoint.ScreenSpaceCamera:
                    var canvas = layerElement.GetComponent<Canvas>();
                    // A copy without a Canvas gets no camera binding, and continue moves straight
                    // on to the next element.
                    if (canvas == null) continue;
                    canvas.worldCamera = CameraManager.MainCamera;
                    canvas.planeDistance = layerElement.OffsetDistance;
                    break;

                case ScreenshotLayerElementBaseInternal.AttachPoint.Player:
                    layerElement.transform.parent = WorldManager.GetLocalEntityPlayer().transform;
                    layerElement.transform.localPosition = layerElement.LocalOffset;
                    layerElement.transform.localEulerAngles = layerElement.LocalRotationOffset;
                    layerElement.transform.localScale = Vector3.one;
                    break;

                case ScreenshotLayerElementBaseInternal.AttachPoint.PlayerBone:
                    layerElement.transform.parent = WorldManager.GetLocalEntityPlayer().Animator.Animator.GetBoneTransform(layerElement.PlayerBone);
                    layerElement.transform.localPosition = layerElement.LocalOffset;
                    layerElement.transform.localEulerAngles = layerElement.LocalRotationOffset;
                    layerElement.transform.localScale = Vector3.one;
                    break;
            }
        }
    }

    internal void Teardown()
    {
        foreach (var attachment in _attachments) Destroy(attachment);
        _attachments.Clear();
    }
}
