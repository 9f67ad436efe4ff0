/*
 * Each handler runs its Handler through the world permission executor's loop, passing a label that
 * names its source, AddExtraAction or OnClick.
 */
using TeldeVik.Scripting.Runtime;

namespace TeldeVik.Scripting.Components
{
    public partial class SClickable
    {
        private sealed partial class ExtraActionHandler
        {
            public void Run()
            {
                WorldPermissionExecutor.Instance.ExecuteLoop(Handler, "SClickable.AddExtraAction");
            }
        }

        private sealed partial class ClickHandler
        {
            public void Run()
            {
                WorldPermissionExecutor.Instance.ExecuteLoop(Handler, "SClickable.OnClick");
            }
        }
    }
}
