using UnityEngine;

namespace App {
    internal static partial class PlatformChecks {

        // A page of the grid's web site (its SiteUrl, else the client's site, else the server's host).
        internal static string GetSiteUrl(string page) {
            string site = Session.Grid != null && !string.IsNullOrEmpty(Session.Grid.SiteUrl) ? Session.Grid.SiteUrl
                : !string.IsNullOrEmpty(AppBootstrap.SiteUrl) ? AppBootstrap.SiteUrl : AppBootstrap.BaseUrl.Replace("worldapi", "");
            return site.TrimEnd('/') + "/" + page;
        }

        internal static string GetWebsiteUrl(string page) {
            return GetSiteUrl(page);
        }

        internal static int CurrentWorldId {
            get { return WorldManager.GetSceneId(); }
        }

        internal static string GetVersionFootprint() {
            return Session.BuildVersion + " " + Application.platform;
        }

        internal static bool IsNotQuanerioGame() {
            return !GetPageUrl().Contains("quanerio");
        }

        // A guest registers: the upgrade account window. The callers name it in several ways.
        internal static void ShowRegister() {
            UIManager.UpgradeAccountWin.Show();
        }

        internal static void ShowRegistration() { ShowRegister(); }
        internal static void OpenRegistration() { ShowRegister(); }
        internal static void OpenRegisterURL() { ShowRegister(); }
        internal static void GotoAppStore() { ShowRegister(); }
        internal static void GotoSignPage() { ShowRegister(); }
        internal static void RedirectAuth() { ShowRegister(); }

        // Buying gold or credits: the payment window.
        internal static void ShowBuyGold() {
            UIManager.PaymentWin.Show();
        }

        internal static void OpenCreditsStore() { ShowBuyGold(); }
    }
}
