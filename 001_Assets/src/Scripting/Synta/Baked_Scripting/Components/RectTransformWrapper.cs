/*
 * Exposes a UI RectTransform to scripts, forwarding layout calls and converting its vector
 * properties to and from SVector on each access. Plain integer and bool arguments are mapped onto
 * Unity's Edge and Axis enums before the call. Anchors, pivot and offsets are read fresh from the
 * component each time, so a change made through one property shows up in the related ones on the
 * next read.
 */
using TeldeVik.Scripting.Types;
using UnityEngine;
using UnityEngine.AI;

// ReSharper disable ConvertPropertyToExpressionBody

namespace TeldeVik.Scripting.Components {
    // Component: RectTransform
    public class SRectTransform {
        private RectTransform _target;

        internal SRectTransform(RectTransform target) {
            this._target = target;
        }

        /// <summary>
        /// Reparents under the given object's transform; with worldPositionStays true the element
        /// keeps its world placement, otherwise its local values are kept.
        /// </summary>
        public void SetParent(SGameObject parent, bool worldPositionStays) => _target.SetParent(parent.Target.transform, worldPositionStays);

        public void SetInsetAndSizeFromParentEdge(int edge, float inset, float size) {
            // The integer is cast straight to RectTransform.Edge without a range check, so it must
            // be one of that enum's values.
            var edgeEnum = (RectTransform.Edge)edge;
            _target.SetInsetAndSizeFromParentEdge(edgeEnum, inset, size);
        }

        public void SetSizeWithCurrentAnchors(bool vertical, float size) {
            var axisEnum = (vertical ? RectTransform.Axis.Vertical : RectTransform.Axis.Horizontal);
            _target.SetSizeWithCurrentAnchors(axisEnum, size);
        }

        public SVector anchorMin {
            get => new SVector(_target.anchorMin);
            set => _target.anchorMin = value.ToUnityVector();
        }

        public SVector anchorMax {
            get => new SVector(_target.anchorMax);
            set => _target.anchorMax = value.ToUnityVector();
        }

        public SVector anchoredPosition3D {
            get => new SVector(_target.anchoredPosition3D);
            set => _target.anchoredPosition3D = value.ToUnityVector();
        }

        public SVector anchoredPosition {
            get => new SVector(_target.anchoredPosition);
            set => _target.anchoredPosition = value.ToUnityVector();
        }

        public SVector sizeDelta {
            get => new SVector(_target.sizeDelta);
            set => _target.sizeDelta = value.ToUnityVector();
        }

        public SVector pivot {
            get => new SVector(_target.pivot);
            set => _target.pivot = value.ToUnityVector();
        }

        public SVector offsetMin {
            get => new SVector(_target.offsetMin);
            set => _target.offsetMin = value.ToUnityVector();
        }

        public SVector offsetMax {
            get => new SVector(_target.offsetMax);
            set => _target.offsetMax = value.ToUnityVector();
        }
    }
}
