/// <summary>
/// Clothing slots an item can occupy; the values are the slot numbers the backend uses (see ClothingSlot.GetInts).
/// </summary>
public enum ValidClothingSlots
{
    Hat = 1,
    Hair = 5,
    Head = 10,
    Face = 15,
    Neck = 20,
    UpperChest = 30,
    Chest = 35,
    Back = 36,
    LeftArm = 40,
    RightArm = 41,
    LeftHand = 51,
    RightHand = 52,
    LeftFinger = 61,
    RightFinger = 62,
    Pelvis = 75,
    LeftLeg = 80,
    RightLeg = 81,
    LeftFoot = 95,
    RightFoot = 96,
    SkinBase = 200,
    Costume = 300,
    Animator = 400
}
