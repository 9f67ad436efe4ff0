/*
 * Records which body slots a clothing item occupies as one flag per slot. It converts the set to
 * and from a ValidClothingSlots array, a comma-separated string of numeric codes for the backend,
 * and an int array of those codes. It also tests whether two items share a slot and whether the
 * items worn meet a skeleton's minimum coverage. Converting flags to ValidClothingSlots goes
 * through the numeric codes in GetInts, so a new slot needs a code there, a matching check in
 * ConvertToValidClothingSlots and a line in the array constructor.
 */
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class ClothingSlot
{
    public bool Head;
    public bool Hair;
    public bool Hat;
    public bool Neck;
    public bool Face;
    public bool Chest;
    public bool UpperChest;
    public bool Back;
    public bool LeftArm;
    public bool RightArm;
    public bool LeftHand;
    public bool RightHand;
    public bool LeftFinger;
    public bool RightFinger;
    public bool Pelvis;
    public bool LeftLeg;
    public bool RightLeg;
    public bool LeftFoot;
    public bool RightFoot;
    public bool SkinBase;
    public bool Costume;
    public bool Animator;

    /// <summary>
    /// Leaves every flag false, so no slot is covered.
    /// </summary>
    public ClothingSlot() { }

    /// <summary>
    /// Sets the flag of each slot present in the array; order and duplicates make no difference,
    /// and an empty array leaves every flag false.
    /// </summary>
    public ClothingSlot(ValidClothingSlots[] slots)
    {
        if (slots.Contains(ValidClothingSlots.Head))
            Head = true;
        if (slots.Contains(ValidClothingSlots.Hair))
            Hair = true;
        if (slots.Contains(ValidClothingSlots.Hat))
            Hat = true;
        if (slots.Contains(ValidClothingSlots.Face))
            Face = true;
        if (slots.Contains(ValidClothingSlots.Chest))
            Chest = true;
        if (slots.Contains(ValidClothingSlots.Back))
            Back = true;
        if (slots.Contains(ValidClothingSlots.LeftArm))
            LeftArm = true;
        if (slots.Contains(ValidClothingSlots.RightArm))
            RightArm = true;
        if (slots.Contains(ValidClothingSlots.LeftHand))
            LeftHand = true;
        if (slots.Contains(ValidClothingSlots.RightHand))
            RightHand = true;
        if (slots.Contains(ValidClothingSlots.LeftFinger))
            LeftFinger = true;
        if (slots.Contains(ValidClothingSlots.RightFinger))
            RightFinger = true;
        if (slots.Contains(ValidClothingSlots.Pelvis))
            Pelvis = true;
        if (slots.Contains(ValidClothingSlots.LeftLeg))
            LeftLeg = true;
        if (slots.Contains(ValidClothingSlots.RightLeg))
            RightLeg = true;
        if (slots.Contains(ValidClothingSlots.LeftFoot))
            LeftFoot = true;
        if (slots.Contains(ValidClothingSlots.RightFoot))
            RightFoot = true;
        if (slots.Contains(ValidClothingSlots.Neck))
            Neck = true;
        if (slots.Contains(ValidClothingSlots.UpperChest))
            UpperChest = true;
        if (slots.Contains(ValidClothingSlots.SkinBase))
            SkinBase = true;
        if (slots.Contains(ValidClothingSlots.Costume))
            Costume = true;
        if (slots.Contains(ValidClothingSlots.Animator))
            Animator = true;
    }

    /// <summary>
    /// Delegates to the static form; the test is symmetric, so which item is passed makes no
    /// difference.
    /// </summary>
    public bool Intersects(ClothingSlot other)
    {
        return Intersects(other, this);
    }

    /// <summary>
    /// Joins the codes with commas and no spaces, in GetInts order; for example Hat, Chest and
    /// Pelvis set give "1,35,75", and no slots give an empty string.
    /// </summary>
    public string BackendFormat()
    {
        List<string> slots = GetInts();
        return string.Join(",", slots.ToArray());
    }

    /// <summary>
    /// Turns each set flag into its numeric code as a string, in ascending order from 1 for Hat to
    /// 400 for Animator; ConvertToValidClothingSlots maps these same codes back.
    /// </summary>
    List<string> GetInts()
    {
        List<string> slots = new List<string>();

        if (Hat)
            slots.Add("1");

        if (Hair)
            slots.Add("5");

        if (Head)
            slots.Add("10");

        if (Face)
            slots.Add("15");

        if (Neck)
            slots.Add("20");

        if (UpperChest)
            slots.Add("30");

        if (Chest)
            slots.Add("35");

        if (Back)
            slots.Add("36");

        if (LeftArm)
            slots.Add("40");

        if (RightArm)
            slots.Add("41");

        if (LeftHand)
            slots.Add("51");

        if (RightHand)
            slots.Add("52");

        if (LeftFinger)
            slots.Add("61");

        if (RightFinger)
            slots.Add("62");

        if (Pelvis)
            slots.Add("75");

        if (LeftLeg)
            slots.Add("80");

        if (RightLeg)
            slots.Add("81");

        if (LeftFoot)
            slots.Add("95");

        if (RightFoot)
            slots.Add("96");

        if (SkinBase)
            slots.Add("200");

        if (Costume)
            slots.Add("300");

        if (Animator)
            slots.Add("400");

        return slots;
    }

    /// <summary>
    /// Round-trips through the numeric codes: flags become code strings, are parsed to ints and
    /// mapped to enum values. For example, Hair and Neck set give codes 5 and 20, then Hair, Neck
    /// in the result.
    /// </summary>
    public static ValidClothingSlots[] ConvertToValidClothingSlots(ClothingSlot slots)
    {
        return ConvertToValidClothingSlots(slots.GetInts().Select(int.Parse).ToArray());
    }

    /// <summary>
    /// Each known code adds its slot once, in the fixed order of these checks rather than the input
    /// order; unknown codes are ignored. For example {20, 10, 99} gives Head then Neck.
    /// </summary>
    public static ValidClothingSlots[] ConvertToValidClothingSlots(int[] slots)
    {
        List<ValidClothingSlots> validSlots = new List<ValidClothingSlots>();

        if (slots.Contains(10))
            validSlots.Add(ValidClothingSlots.Head);

        if (slots.Contains(5))
            validSlots.Add(ValidClothingSlots.Hair);

        if (slots.Contains(1))
            validSlots.Add(ValidClothingSlots.Hat);

        if (slots.Contains(15))
            validSlots.Add(ValidClothingSlots.Face);

        if (slots.Contains(35))
            validSlots.Add(ValidClothingSlots.Chest);

        if (slots.Contains(36))
            validSlots.Add(ValidClothingSlots.Back);

        if (slots.Contains(40))
            validSlots.Add(ValidClothingSlots.LeftArm);

        if (slots.Contains(41))
            validSlots.Add(ValidClothingSlots.RightArm);

        if (slots.Contains(51))
            validSlots.Add(ValidClothingSlots.LeftHand);

        if (slots.Contains(52))
            validSlots.Add(ValidClothingSlots.RightHand);

        if (slots.Contains(61))
            validSlots.Add(ValidClothingSlots.LeftFinger);

        if (slots.Contains(62))
            validSlots.Add(ValidClothingSlots.RightFinger);

        if (slots.Contains(75))
            validSlots.Add(ValidClothingSlots.Pelvis);

        if (slots.Contains(80))
            validSlots.Add(ValidClothingSlots.LeftLeg);

        if (slots.Contains(81))
            validSlots.Add(ValidClothingSlots.RightLeg);

        if (slots.Contains(95))
            validSlots.Add(ValidClothingSlots.LeftFoot);

        if (slots.Contains(96))
            validSlots.Add(ValidClothingSlots.RightFoot);

        if (slots.Contains(20))
            validSlots.Add(ValidClothingSlots.Neck);

        if (slots.Contains(30))
            validSlots.Add(ValidClothingSlots.UpperChest);

        if (slots.Contains(200))
            validSlots.Add(ValidClothingSlots.SkinBase);

        if (slots.Contains(300))
            validSlots.Add(ValidClothingSlots.Costume);

        if (slots.Contains(400))
            validSlots.Add(ValidClothingSlots.Animator);

        return validSlots.ToArray();
    }

    /// <summary>
    /// Both arrays become flag sets first, so duplicate or reordered entries do not change the
    /// result.
    /// </summary>
    public static bool Intersects(ValidClothingSlots[] a, ValidClothingSlots[] b)
    {
        return Intersects(new ClothingSlot(a), new ClothingSlot(b));
    }

    /// <summary>
    /// Returns true at the first slot flagged in both a and b; the check order only decides which
    /// shared slot stops the search, not the result. If no slot is shared, including when either
    /// has no flags, it returns false.
    /// </summary>
    public static bool Intersects(ClothingSlot a, ClothingSlot b)
    {
        if (a.SkinBase)
            if (b.SkinBase)
                return true;

        if (a.Head)
            if (b.Head)
                return true;

        if (a.Hair)
            if (b.Hair)
                return true;

        if (a.Neck)
            if (b.Neck)
                return true;

        if (a.UpperChest)
            if (b.UpperChest)
                return true;

        if (a.Hat)
            if (b.Hat)
                return true;

        if (a.Face)
            if (b.Face)
                return true;

        if (a.Chest)
            if (b.Chest)
                return true;

        if (a.Back)
            if (b.Back)
                return true;

        if (a.LeftArm)
            if (b.LeftArm)
                return true;

        if (a.RightArm)
            if (b.RightArm)
                return true;

        if (a.LeftHand)
            if (b.LeftHand)
                return true;

        if (a.RightHand)
            if (b.RightHand)
                return true;

        if (a.LeftFinger)
            if (b.LeftFinger)
                return true;

        if (a.RightFinger)
            if (b.RightFinger)
                return true;

        if (a.Pelvis)
            if (b.Pelvis)
                return true;

        if (a.LeftLeg)
            if (b.LeftLeg)
                return true;

        if (a.RightLeg)
            if (b.RightLeg)
                return true;

        if (a.LeftFoot)
            if (b.LeftFoot)
                return true;

        if (a.RightFoot)
            if (b.RightFoot)
                return true;

        if (a.Costume)
            if (b.Costume)
                return true;

        if (a.Animator)
            if (b.Animator)
                return true;

        return false;
    }

    /// <summary>
    /// Checks the worn items against per-skeleton rules; reason is null on success and holds the
    /// failure message otherwise. An empty array always fails. Skeleton 1 needs an item covering
    /// Pelvis, skeleton 2 needs Pelvis plus Chest or UpperChest, and any other skeleton passes with
    /// at least one item.
    /// </summary>
    public static bool MinimumCoverage(int skeleton, ClothingSlot[] slots, out string reason)
    {
        reason = null;

        if (slots.Length == 0)
        {
            reason = "You must wear at least one item.";
            return false;
        }

        switch (skeleton)
        {
            case 1:

                if (!slots.Any(a => a.Pelvis))
                {
                    reason = "You must wear at least a pair of pants.";
                    return false;
                }
                break;

            case 2:

                // Pants are checked before the shirt, so a skeleton 2 set missing both reports the
                // pants message.
                if (!slots.Any(a => a.Pelvis))
                {
                    reason = "You must wear at least a pair of pants.";
                    return false;
                }

                // Either chest slot meets the shirt rule; for example items covering Pelvis and
                // UpperChest pass for skeleton 2.
                if (!slots.Any(a => a.Chest))
                    if (!slots.Any(a => a.UpperChest))
                    {
                        reason = "You must wear at least a shirt.";
                        return false;
                    }
                break;
        }

        return true;
    }
}
