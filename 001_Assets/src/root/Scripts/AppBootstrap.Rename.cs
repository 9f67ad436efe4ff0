/*
 * Posts the trimmed name to avatar/rename/. On success it stores the name in the session, calls
 * UIBaseInternal.RefreshBalance and shows the server's message as information. On failure it shows
 * a warning and leaves the session alone.
 */
using UnityEngine;

namespace App
{
    internal static partial class AppBootstrap
    {
        /// <summary>
        /// Renames the user's avatar, for 100 Gold.
        /// </summary>
        internal static void RenameAvatar(string name)
        {
            WWWForm form = new WWWForm();
            form.AddField("name", name.Trim());
            Request<GenericResponse>("avatar/rename/", form, r =>
            {
                if (r.Error)
                {
                    HintManager.ShowNotice("Rename", r.Message, Constants.NoticeType.Warning);
                    return;
                }
                // The name is trimmed again here so the session holds exactly what the form sent.
                Session.UserName = name.Trim();
                UIBaseInternal.RefreshBalance();
                HintManager.ShowNotice("Rename", r.Message, Constants.NoticeType.Info);
            }, e => HintManager.ShowNotice("Rename", e, Constants.NoticeType.Warning));
        }
    }
}
