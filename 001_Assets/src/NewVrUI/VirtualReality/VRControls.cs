/*
 * Keeps global VR input settings in static fields: button identifiers as ulong values, a movement
 * axis sensitivity defaulting to 1.0, and flags for press-to-move and joystick-style axes.
 */
using UnityEngine;
using ValviVik.Teldevik.NewUI.Information;
using ValviVik.Teldevik.Utility;

namespace ValviVik.Teldevik.NewUI.VirtualReality
{
    //! @cond Documentation

    public static class VRControls
    {
        //! @addtogroup _NewUI_
        //! @{
        //! @addtogroup _VR
        //! @{

        public static ulong TeleportStart, TeleportCancel, ShowHideMenu, Select, Reorient, MovementButton;
        public static float MovementAxisSensitivity = 1.0f;
        public static bool RequirePressToMove = false;
        public static bool AxisIsJoystick = true;

        public static void Initialise(bool isVive)
        {
        }

        //! @}
        //! @}
    }
    //! @endcond
}
