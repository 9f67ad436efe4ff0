/*
 * Keeps the set of ignored user IDs. The set is loaded from PlayerPrefs as a comma-separated
 * string on first use and written back whole after each add or remove. IsBlocked is the same test
 * as IsUserIgnored. SendTeleport posts an invitation and shows the server's reply as a notice.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace App
{
    internal partial class FriendIdRegistry
    {
        private static HashSet<uint> ignored;

        // The users this user ignores: their chat is dropped. Kept in PlayerPrefs.
        private static HashSet<uint> Ignored
        {
            get
            {
                if (ignored == null)
                {
                    // Empty entries are dropped, so an unset key gives an empty set; an entry that
                    // is not a number makes uint.Parse throw.
                    ignored = new HashSet<uint>(PlayerPrefs.GetString("space.ignored", "").Split(',').Where(s => s != "").Select(uint.Parse));
                }
                return ignored;
            }
        }

        public static bool IsUserIgnored(uint avatarId) => Ignored.Contains(avatarId);
        public static bool IsBlocked(uint avatarId) => IsUserIgnored(avatarId);

        public static void AddIgnoredUser(uint avatarId)
        {
            Ignored.Add(avatarId);
            // Adding an ID already present still rewrites the key, and the set holds no
            // duplicates.
            PlayerPrefs.SetString("space.ignored", string.Join(",", Ignored));
        }

        public static void RemoveIgnoredUser(uint avatarId)
        {
            Ignored.Remove(avatarId);
            PlayerPrefs.SetString("space.ignored", string.Join(",", Ignored));
        }

        // Invites a friend to the user's place: region (background) and position.
        public static void SendTeleport(uint friendId, int backgroundId, float x, float y, float z)
        {
            WWWForm form = new WWWForm();
            form.AddField("friend", friendId.ToString());
            form.AddField("background", backgroundId);
            // Invariant culture writes a dot as the decimal separator, e.g. 1.5 rather than 1,5.
            form.AddField("x", x.ToString(System.Globalization.CultureInfo.InvariantCulture));
            form.AddField("y", y.ToString(System.Globalization.CultureInfo.InvariantCulture));
            form.AddField("z", z.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Code 1 shows the message as an info notice; any other code shows it as an error
            // notice.
            AppBootstrap.Request<GenericResponse>("friends/teleport/", form, response =>
                HintManager.SendNotice("Teleport", response.Message, response.Code == 1 ? Constants.NoticeType.Info : Constants.NoticeType.Error),
                error => Debug.LogWarning("Teleport invitation failed: " + error));
        }
    }
}
