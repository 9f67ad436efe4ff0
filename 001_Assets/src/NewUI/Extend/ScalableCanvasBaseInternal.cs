using System.Collections.Generic;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace ValviVik.Teldevik.NewUI.Extend
{
    //! @cond Documentation
    //! @addtogroup _NewUI_ Teldevik User Interface Lib
    //! @{
    //! @addtogroup _Extended Extended Custom UI Components
    //! @{

//! Base class which allows Teldevik Unity UI Canvases to be re-scaled according to the user's requested UI scaling preference.
    [RequireComponent(typeof(CanvasScaler))]
    public class ScalableCanvasBaseInternal : MonoBehaviour {
        private static readonly List<ScalableCanvasBaseInternal> Canvases = new List<ScalableCanvasBaseInternal>();

        internal static void ApplyModifications() {
            float ui = GlobalSettings.UIScalingFactor;

            float newScale = Mathf.Round(Mathf.Lerp(0.5f, 4.0f, ui) * 10) / 10f;
            if (newScale > Screen.width / 1000f)
                newScale = Mathf.Round((Screen.width / 1000f) * 10) / 10f;

            foreach (var canvas in Canvases) {
                var scaler = canvas.GetComponent<CanvasScaler>();

                scaler.scaleFactor = newScale;
            }
        }

        //! @cond Documentation
        void OnEnable() {
            Canvases.Add(this);
        }

        void OnDisable() {
            Canvases.Remove(this);
        }

        //! @endcond
    }

    //! @}
    //! @}
    //! @endcond
}
