using TeldeVik.Scripting.Types;
using UnityEngine;


// ReSharper disable once CheckNamespace
namespace TeldeVik.Scripting.Scene
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class SCameraManager
    {
        private readonly SScript script;

        public SCameraManager(SScript sScript)
        {
            script = sScript;
        }

        public bool IsLocked
        {
            get { return isLocked; }
            private set { isLocked = value; }
        }

        private bool isLocked;

        public void LockCamera(SGameObject owner)
        {
            IsLocked = true;
            CameraManager.SwitchToCamera(CameraType.FixedCam);
        }

        public void ReleaseCamera()
        {
            IsLocked = false;
            CameraManager.SwitchToCamera(CameraType.PlayerCam);
        }

        public void SetCameraPositionOrientation(SVector position, SQuaternion orientation)
        {
            if (IsLocked)
            {
                CameraManager.FixedTransform.position = position.ToUnityVector();
                CameraManager.FixedTransform.rotation = orientation.ToUnityQuaternion();
            }
            else
                ScriptingRuntimeBaseInternal.ReportFault(
                    "Attempting to control camera without a valid lock. Ignoring.");
        }

        // Trampoline for accessing methods within the UnityEngine
        public SGameObject MainCamera
        {
            get { return new SGameObject(CameraManager.MainCamera.gameObject, script); }
        }

        public SRay ScreenCoordinatesToRay(SVector screenCoordinates)
        {
            var v = screenCoordinates.ToUnityVector();
            v.x = v.x * Screen.width;
            v.y = v.y * Screen.height;
            var r = CameraManager.MainCamera.ScreenPointToRay(v);

            return new SRay
            {
                Direction = new SVector(r.direction),
                Origin = new SVector(r.origin)
            };
        }

        public SVector ScreenCoordinatesToWorld(SVector screenCoordinates)
        {
            var v = screenCoordinates.ToUnityVector();
            v.x = v.x * Screen.width;
            v.y = v.y * Screen.height;

            var r = CameraManager.MainCamera.ScreenToWorldPoint(v);

            return new SVector(r);
        }

        public SVector WorldCoordinatesToScreen(SVector coordinates)
        {
            var r = CameraManager.MainCamera.WorldToScreenPoint(coordinates.ToUnityVector());
            r.x /= Screen.width;
            r.y /= Screen.height;
            return new SVector(r);
        }
    }
}
