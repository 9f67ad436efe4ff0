using UnityEngine;
// ReSharper disable InconsistentNaming

namespace TeldeVik.Scripting.Types
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class SRay
    {
        public SVector Origin;
        public SVector Direction;
    }
}
