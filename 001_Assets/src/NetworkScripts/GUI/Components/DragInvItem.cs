/*
 * Lets an inventory item be dragged in the UI. When a drag starts, a temporary icon is placed
 * under the nearest parent Canvas, carrying the item's data and texture. The icon follows the
 * pointer during the drag and is destroyed when the drag ends. If no drop target recorded a drop
 * in this frame or later, the item type decides the outcome: spawnable items are used where a ray
 * from the main camera hits, furniture is ignored, and other types show an alert. _item carries
 * the item from drag start to drag end.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

    [AddComponentMenu("")] //DontShowInAddComponentMenu
    public class DragInvItemBaseInternal : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler
    {
        private GameObject m_DraggingIcon;
        private RectTransform m_DraggingPlane;

        /// <summary>
        /// Cache the item info for the icon being dragged
        /// </summary>
        private PlayerInventoryItem _item;

        public bool dragOnSurfaces = true;

        public void OnBeginDrag(PointerEventData eventData)
        {
            // When this check returns true, every drag handler returns at once, so no icon is
            // created or moved.
            if (App.PlatformChecks.GetPlatformAppId()) return;
            var canvas = FindInParents<Canvas>(gameObject);
            if (canvas == null)
                return;

            // We have clicked something that can be dragged.
            // What we want to do is create an icon for this.
            m_DraggingIcon = new GameObject("icon");

            // Passing false keeps the icon's local values instead of its world position, and the
            // last sibling is drawn above the canvas's other children.
            m_DraggingIcon.transform.SetParent(canvas.transform, false);
            m_DraggingIcon.transform.SetAsLastSibling();

            // Add temp icon
            var rawImage = m_DraggingIcon.AddComponent<RawImage>();
            var invComp = m_DraggingIcon.AddComponent<InventoryItemBaseInternal>();

            var canvasGroup = m_DraggingIcon.AddComponent<CanvasGroup>();
            // Without this, the icon would sit under the pointer and block raycasts, so drop
            // targets would get neither hover nor drop events.
            canvasGroup.blocksRaycasts = false;

            var invItem = GetComponent<InventoryItemBaseInternal>();
            invComp.ItemInfo = invItem.ItemInfo;
            // The item is kept here because the icon holding it is destroyed before OnEndDrag
            // reads the type.
            _item = invComp.ItemInfo;
            rawImage.texture = invItem.IconImg.texture;
            invComp.IconImg = rawImage;

            // With dragOnSurfaces, this plane is only a starting value; SetDraggedPosition swaps
            // it for whatever RectTransform the pointer is over.
            if (dragOnSurfaces)
                m_DraggingPlane = transform as RectTransform;
            else
                m_DraggingPlane = canvas.transform as RectTransform;

            SetDraggedPosition(eventData);
        }

        public void OnDrag(PointerEventData data)
        {
            if (App.PlatformChecks.GetPlatformAppId()) return;
            if (m_DraggingIcon != null)
            {
                SetDraggedPosition(data);
            }
        }

        private void SetDraggedPosition(PointerEventData data)
        {
            // On each move the icon takes the hovered element's plane and rotation, so it lies
            // flat on tilted surfaces.
            if (dragOnSurfaces && data.pointerEnter != null)
            {
                if (data.pointerEnter.transform as RectTransform != null)
                {
                    m_DraggingPlane = data.pointerEnter.transform as RectTransform;
                }
            }

            var rt = m_DraggingIcon.GetComponent<RectTransform>();
            Vector3 globalMousePos;
            // If the screen point cannot be projected onto the plane, the icon stays at its last
            // position.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
            {
                rt.position = globalMousePos;
                rt.rotation = this.m_DraggingPlane.rotation;
            }
        }

        /// <summary>
        /// End drag operation
        /// </summary>
        /// <param name="eventData"></param>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (App.PlatformChecks.GetPlatformAppId()) return;
            if (m_DraggingIcon != null)
            {
                // The icon is removed before the drop check, so it disappears whether or not a
                // hotbar slot took the item.
                Destroy(m_DraggingIcon);
            }
            //Perform raycase if a drop hasn't occured
            if (DropInvItemBaseInternal.InventoryDropConsumedFrame >= Time.frameCount)
                return;
            //no drop detected from hotbar
           
            if (_item.Type == "InventoryFurniture") //furniture drops are ignored
            {
                
            }
            else if (_item.Type == "InventorySpawnable")
            {
                InventorySpawnable spawnItem = _item.As<InventorySpawnable>();
                Ray ray = CameraManager.MainCamera.ScreenPointToRay(eventData.position);
                RaycastHit hitInfo;
                // If the ray hits no collider, nothing is spawned and no alert is shown.
                if (Physics.Raycast(ray, out hitInfo))
                {
                    spawnItem.Use(hitInfo.point);
                }
            }
            else//inventory items can't drop on the world
            {
                App.HintManager.ShowAlert("You cannot drop that here", "That item cannot be dropped here.", Constants.NoticeType.Info);
            }


        }

        /// <summary>
        /// Checks go itself first, then walks up its parents and returns the first T found. It
        /// returns null if go is null or no ancestor has a T, so for nested canvases the innermost
        /// one wins.
        /// </summary>
        public static T FindInParents<T>(GameObject go) where T : Component
        {
            if (go == null) return null;
            var comp = go.GetComponent<T>();

            if (comp != null)
                return comp;

            Transform t = go.transform.parent;
            while (t != null && comp == null)
            {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }
            return comp;
        }
    }
