using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.NewUI.Information;

namespace ValviVik.Teldevik.NewUI.Extend
{
    //! @addtogroup _NewUI_ Teldevik User Interface Lib
    //! @{
    //! @addtogroup _Extended Extended Custom UI Components
    //! @{

    //! Extends the default Unity UI Canvas class, to allow Screen Space - Camera rendering in the middle of a VR experience.
    public class ExtendedCanvas : MonoBehaviour {
        //! Set this value to true, and a Unity UI Screen Space VR Canvas will switch to a Screen Space - Camera canvas, which should be visible in VR.
        public bool ScreenSpaceInVR;

        //! @cond Documentation
        public void Awake() {
            var canvas = GetComponent<Canvas>();

            canvas.worldCamera = CameraManager.MainCamera;

            if (ScreenSpaceInVR) {
                if (Info.IsVREnabled) {
                    canvas.renderMode = RenderMode.ScreenSpaceCamera;
                    canvas.planeDistance = 0.4f;
                }
            }
        }
        //! @endcond
    }

    //! @}
    //! @}
}
