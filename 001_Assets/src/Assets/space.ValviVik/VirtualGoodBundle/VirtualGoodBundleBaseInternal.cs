/*
 * Declares bundle data that serializes with a component: groups, each with a BundleMode, a
 * ModeValue and items given as IDs with weights.
 */
using UnityEngine;

namespace space.ValviVik
{
    [AddComponentMenu("")]
    public class VirtualGoodBundleBaseInternal : MonoBehaviour
    {
        public BundleGroup[] BundleGroups = new BundleGroup[0];
    }

    [System.Serializable]
    public class BundleGroup
    {
        public BundleMode Mode;
        public uint ModeValue;
        public BundleItem[] Items;
    }

    [System.Serializable]
    public class BundleItem
    {
        public int ItemID;
        public uint Weight = 1; // weight for Collection, probability for Standard
    }
}
