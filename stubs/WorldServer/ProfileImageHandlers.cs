// Profile images uploaded by users (PNG, base64 in the form), kept in memory and served back at their address.
using System;
using System.Collections.Generic;

namespace WorldServer
{
    public static partial class Program
    {
        static readonly Dictionary<uint, byte[]> profileImages = new Dictionary<uint, byte[]>();

        // POST user/profile/image/ (image: base64 PNG) -> Response; message: the image's address, now the profile's ProfileImageURL.
        [Route("user/profile/image")]
        static Reply UploadProfileImage(Call call)
        {
            User user = SessionUser(call);
            if (user == null) return Generic(0, "Not logged in.");
            try { profileImages[user.PlayerID] = Convert.FromBase64String(call["image"]); }
            catch (FormatException) { return Generic(0, "Unreadable image."); }
            string url = "http://127.0.0.1:" + port + "/worldapi/user/profile/picture/?id=" + user.PlayerID;
            Profile(user).SetAttributeValue("ProfileImageURL", url);
            return Generic(1, url);
        }

        // GET user/profile/picture/ (id) -> the PNG
        [Route("user/profile/picture")]
        static Reply ProfilePicture(Call call) =>
            profileImages.TryGetValue((uint)call.Int("id"), out byte[] png) ? new Reply { ContentType = "image/png", Body = png } : Reply.NotFound("profile picture " + call["id"]);
    }
}
