/*
 * Gives scripts a read-only view of keyboard, mouse, movement and VR controller input. Key and
 * mouse queries pass straight to Unity's Input, using key names and mouse button indices.
 * Positions and rotations are wrapped as SVector and SQuaternion. Every VR property first checks
 * HardwareManager.Instance.IsVREnabled; when VR is off it returns SVector.Zero or
 * SQuaternion.Identity instead of reading VRManager.
 */
using MoonSharp.Interpreter;
using TeldeVik.Scripting.Types;
using TeldeVik.Scripting.Scene;
using UnityEngine;

namespace TeldeVik.Scripting.Client
{
    public class SInput
    {
        private SScript script;

        public SInput(SScript sScript) {
            script = sScript;
        }

        /// <summary>
        /// Key strings use Unity's key-name form; the Down and Up variants are true only on the
        /// frame the state changes, while GetKey stays true for as long as the key is held.
        /// </summary>
        public bool GetKeyDown(string key) {
            return Input.GetKeyDown(key);
        }

        public bool GetKeyUp(string key)
        {
            return Input.GetKeyUp(key);
        }

        public bool GetKey(string key)
        {
            return Input.GetKey(key);
        }

        public float ScrollWheel {
            // Read fresh on every access from the "Mouse ScrollWheel" axis; the value is 0 when
            // the wheel has not moved.
            get { return Input.GetAxis("Mouse ScrollWheel"); }
        }

        public bool GetMouseDown(int button)
        {
            return Input.GetMouseButtonDown(button);
        }

        public bool GetMouseUp(int button)
        {
            return Input.GetMouseButtonUp(button);
        }

        public bool GetMouseHold(int button)
        {
            return Input.GetMouseButton(button);
        }

        public SVector MousePosition
        {
            get
            {
                // Pixel coordinates are divided by the screen size so x and y fall in 0..1 while
                // the pointer is on screen; for example (960, 540) on a 1920x1080 screen gives
                // (0.5, 0.5). z is passed through unchanged.
                var mouse = Input.mousePosition;
                mouse.x /= Screen.width;
                mouse.y /= Screen.height;
                return new SVector(mouse);
            }
        }

        public SVector MovementAxis
        {
            get
            {
                // Combines three separate SWInput axes into one vector: horizontal, vertical and
                // depth.
                return new SVector(SWInput.Horizontal, SWInput.Vertical, SWInput.Depth);
            }
        }

        public bool IsVRAvailable {
            get { return HardwareManager.Instance.IsVREnabled; }
        }

        public SVector VRLeftControllerPosition {
            // The VR check happens before VRManager is touched, so non-VR sessions never read
            // controller state.
            get { return HardwareManager.Instance.IsVREnabled? 
                new SVector(VRManager.Instance.LeftControllerPosition) : SVector.Zero; }
        }

        public SVector VRRightControllerPosition
        {
            get
            {
                return HardwareManager.Instance.IsVREnabled ?
                    new SVector(VRManager.Instance.RightControllerPosition) : SVector.Zero;
            }
        }

        public SQuaternion VRLeftControllerRotation
        {
            get
            {
                return HardwareManager.Instance.IsVREnabled ?
                    new SQuaternion(VRManager.Instance.LeftControllerRotation) : SQuaternion.Identity;
            }
        }

        public SQuaternion VRRightControllerRotation
        {
            get
            {
                return HardwareManager.Instance.IsVREnabled ?
                    new SQuaternion(VRManager.Instance.RightControllerRotation) : SQuaternion.Identity;
            }
        }
    }
}
