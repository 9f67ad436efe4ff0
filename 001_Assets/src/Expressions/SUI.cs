/*
 * Exposes UI actions to scripts: notices and location hints through App.HintManager, visibility of
 * the UIManager singleton's GameObject, and global activity buttons whose callbacks are bound to
 * the calling script's runtime.
 */
using MoonSharp.Interpreter;
using TeldeVik.Scripting.Scene;

namespace TeldeVik.Scripting.Client
{
    public class SUI
    {
        private SScript SSHost;

        public SUI(SScript sScript)
        {
            SSHost = sScript;
        }

        public void AddNotification(string title, string text)
        {
            // The title is prefixed, so "Alert" is shown as "Script Alert".
            App.HintManager.ShowNotice("Script " + title, text, Constants.NoticeType.Info);
        }

        public bool ShowUI
        {
            get
            {
                // Reports false when no UIManager instance exists, and otherwise whether its
                // GameObject is active in the hierarchy.
                if (UIManager.Instance != null)
                {
                    return UIManager.Instance.gameObject.activeInHierarchy;
                }

                return false;
            }
            set
            {
                UIManager.Instance.gameObject.SetActive(value);
            }
        }

        public void ShowPathToLocation(string reason, Types.SVector location)
        {
            App.HintManager.ShowNotice(reason, location.ToUnityVector(), 1f);
        }

        public void ShowLocation(string reason, Types.SVector location)
        {
            App.HintManager.ShowNotice(location.ToUnityVector(), 1f);
        }

        public void AddGlobalActionButton(string button, string tooltip, Closure action)
        {
            // The binding records the calling runtime with the closure. ClearGlobalActionButton
            // removes the button by the same name string.
            var binding = new App.ActionBinding
            {
                Runtime = SSHost.runtime,
                Callback = () => action.Call()
            };
            UIBaseInternal.SetActivityButton(button, binding.Invoke, tooltip);
        }

        public void ClearGlobalActionButton(string button)
        {
            UIBaseInternal.ClearActivityButton(button);
        }
    }
}
