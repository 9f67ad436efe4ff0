using System;
using space.ValviVik;

[Serializable]
public class BundleData
{
    public BundleGroup[] BundleGroups;
}
