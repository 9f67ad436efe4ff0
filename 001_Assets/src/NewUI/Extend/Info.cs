namespace ValviVik.Teldevik.NewUI.Information
{
    //! Information about the running client.
    public static class Info
    {
        //! True while a VR headset is active and VR is enabled.
        public static bool IsVREnabled => UnityEngine.XR.XRSettings.isDeviceActive && UnityEngine.XR.XRSettings.enabled;
    }
}
