/// <summary>
/// AvatarA and AvatarB share the values of Initiator and Reciever, so each pair compares equal.
/// </summary>
public enum AvatarParticipants
{
    Initiator,
    Reciever,
    AvatarA = Initiator,
    AvatarB = Reciever
}

public enum EffectCameraTrackingType
{
    Rail
}

public enum EffectCameraTrackingInterpolation
{
    Accurate,
    Smooth,
    Fast
}
