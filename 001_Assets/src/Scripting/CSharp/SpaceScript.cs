using TeldeVik.Scripting.Scene;
using TeldeVik.Scripting.Types;

namespace TeldeVik.Scripting.CSharp
{
    /// <summary>
    /// This class exposes the underlying script owner to custom scripts. 
    /// </summary>
    public class SpaceScript
    {
        /// <summary>
        /// Script Owner of this script
        /// </summary>
        SScript space;
        /// <summary>
        /// The underlying sscript owner of this script
        /// </summary>
        protected SScript Space
        {
            get
            {
                return space;
            }
            private set
            {
                space = value;
            }
        }
        internal SpaceScript(SScript script)
        {
            Space = script;
        }
    }
}
