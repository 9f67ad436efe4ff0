using UnityEngine;

[AddComponentMenu("")]
public class AvatarEffectCameraBaseInternal : AvatarEffectBase
{
    /// <summary>
    /// The time to start this camera effect
    /// </summary>
    [Header("Effect")]
    public float StartTime;

    /// <summary>
    /// The duration of this camera effect
    /// </summary>
    public float Duration;

    /// <summary>
    /// Unused at the moment
    /// </summary>
    [Header("Rails")]
    public EffectCameraTrackingType Type;

    /// <summary>
    /// The interpolation style to use for rail playbacks
    /// </summary>
    public EffectCameraTrackingInterpolation Interpolation;

    [Header("Tracking Targets")]
    /// <summary>
    /// The start avatar 
    /// </summary>
    public AvatarParticipants StartAvatar;

    /// <summary>
    /// The end avatar
    /// </summary>
    public AvatarParticipants EndAvatar;

    /// <summary>
    /// The target to use from the start avatar
    /// </summary>
    public HumanBodyBones StartTarget;

    /// <summary>
    /// The target to use from the end avatar
    /// </summary>
    public HumanBodyBones EndTarget;

    [Header("Offsets")]
    /// <summary>
    /// Positional offset for this rail at the start of the rail
    /// </summary>
    public Vector3 StartPositionOffset = new Vector3(0, 1, 2);

    /// <summary>
    /// Positional offset for this rail at the end of the rail
    /// </summary>
    public Vector3 EndPositionOffset = new Vector3(0, 1, 2);
    
    /// <summary>
    /// The rotational offset for this rail type at the start of its time
    /// </summary>
    public Vector3 StartRotation = new Vector3(0, 180, 0);

    /// <summary>
    /// The rotational offset for the rail teim at the end
    /// </summary> 
    public Vector3 EndRotation = new Vector3(0, 180, 0);

    [Header("Tracking Options")]
    /// <summary>
    /// Whether to track the target position on the X axis, or keep this locked
    /// into the rails
    /// </summary>
	public bool TrackPositionX = true;

    /// <summary>
    /// Whether to track the target position on the Y axis, or keep this locked
    /// into the rails
    /// </summary>
	public bool TrackPositionY = true;

    /// <summary>
    /// Whether to track the target position on the Z axis, or keep this locked
    /// into the rails
    /// </summary>
	public bool TrackPositionZ = true;

    /// <summary>
    /// Whether to track the looking direction of the capture target, or to
    /// point in the orientation of the avatar.
    /// </summary>
	public bool TrackRotation = true;

    /// <summary>
    /// How free tracking should be
    /// </summary>
	public float TrackingFreedom = 5;

    private Vector3 _trackPosition;
    private Vector3 _trackForward;
    private Vector3 _trackUp;

    private bool _trackSet;

    private AvatarEffectBaseInternal _effect;

    /// <summary>
    /// Whether this animation effect is enabled
    /// </summary>
    private bool _setup;

    public override float EffectDuration => Duration;

    public override float EffectStartTime => StartTime;

    private Vector3 Lerp(Vector3 a, Vector3 b, float f)
    {
        switch(Interpolation)
        {
            case EffectCameraTrackingInterpolation.Accurate:
                return Vector3.Lerp(a, b, f);
            case EffectCameraTrackingInterpolation.Smooth:
                return Vector3.Slerp(a, b, f);
            case EffectCameraTrackingInterpolation.Fast:
                return Vector3.Lerp(a, b, f);
        }

        return Vector3.Lerp(a, b, f);
    }

    private Quaternion Lerp(Quaternion a, Quaternion b, float f)
    {
        switch(Interpolation)
        {
            case EffectCameraTrackingInterpolation.Accurate:
                return Quaternion.Lerp(a, b, f);
            case EffectCameraTrackingInterpolation.Smooth:
                return Quaternion.Slerp(a, b, f);
            case EffectCameraTrackingInterpolation.Fast:
                return Quaternion.Lerp(a, b, f);
        }
        return Quaternion.Lerp(a, b, f);
    }

    private void UpdateTrackingTarget(float time)
    {
        float percent = Mathf.Clamp01((time - StartTime) / Duration);

        Animator animatorA;
        Animator animatorB;

        if(StartAvatar == AvatarParticipants.Reciever || EndAvatar == AvatarParticipants.Reciever)
        {
            animatorA = _effect.AvatarA.GetComponentInChildren<Animator>();
            animatorB = _effect.AvatarB.GetComponentInChildren<Animator>();
        }
        else
        {
            animatorA = _effect.AvatarA.GetComponentInChildren<Animator>();
            animatorB = animatorA;
        }
        
        Animator StartControl = (StartAvatar == AvatarParticipants.Initiator) ? animatorA : animatorB;
        Animator EndControl = (EndAvatar == AvatarParticipants.Initiator) ? animatorA : animatorB;

        Transform start = StartControl.GetBoneTransform(StartTarget);
        Transform end = EndControl.GetBoneTransform(EndTarget);

        Vector3 mixedPos = Lerp(start.position, end.position, percent);
        Vector3 mixedforward = Lerp(start.forward, end.forward, percent);
        Vector3 mixedupward = Lerp(start.up, end.up, percent);

        if(!_trackSet)
        {
            _trackPosition = mixedPos;
            _trackForward = mixedforward;
            _trackUp = mixedupward;
            _trackSet = true;
        }

        _trackPosition = Lerp(_trackPosition, mixedPos, Time.deltaTime * TrackingFreedom);
        _trackForward = Lerp(_trackForward, mixedforward, Time.deltaTime * TrackingFreedom);
        _trackUp = Lerp(_trackUp, mixedupward, Time.deltaTime * TrackingFreedom);
    }

    public override void Initialise(AvatarEffectBaseInternal baseEffect)
    {
        _effect = baseEffect;
    }

    public override bool FrameUpdate(float time)
    {
        if(time > StartTime + Duration)
        {
            if(_setup)
            {
                _setup = false;
                CameraManager.SwitchToCamera(CameraType.PlayerCam, null, Vector3.zero);
            }

            return false;
        }

        if(time < StartTime)
        {
            if(!_setup)
            {
                _setup = true;
            }

            return true;
        }

        if(!_effect.Participating)
        {
            return false;
        }

        _setup = true;
        CameraManager.SwitchToCamera(CameraType.FixedCam, null, Vector3.zero);

        UpdateTrackingTarget(time);

        float ev = Mathf.Clamp01((time - StartTime) / Duration);

        if(!TrackRotation)
        {
            _trackForward = _effect.AvatarA.transform.forward;
        }

        Vector3 pOffset = Lerp(StartPositionOffset, EndPositionOffset, ev);

        float tpx = !TrackPositionX ? _effect.AvatarA.transform.position.x : _trackPosition.x;
        float tpy = !TrackPositionY ? _effect.AvatarA.transform.position.y : _trackPosition.y;
        float tpz = !TrackPositionZ ? _effect.AvatarA.transform.position.z : _trackPosition.z;
        
        Quaternion lookAt = Quaternion.LookRotation(_trackForward);
        Vector3 finalPos = (lookAt * pOffset) + new Vector3(tpx, tpy, tpz);

        Debug.DrawLine(CameraManager.FixedTransform.position, CameraManager.FixedTransform.position + _trackForward, Color.green);

        CameraManager.FixedTransform.rotation = lookAt * Lerp(Quaternion.Euler(StartRotation), Quaternion.Euler(EndRotation), ev);
        CameraManager.FixedTransform.position = finalPos;

        return true;
    }
}
