/*
 * A Cinemachine virtual camera that also stores a desired height and distance.
 */
using Cinemachine;

public class DistanceCheckingVirtualCamera : CinemachineVirtualCamera
{
    public float DesiredHeight;
    public float DesiredDistance;
}
