// Album images and their comments (<Album Owner=""><UserImages/>..., <Comment/> in data.xml) and achievements (<Achievements Owner="">).
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static XElement Album => world.Data.Element("Album");

        // POST album/images/ (id, offset, count) -> UserImageList
        [Route("album/images")]
        static Reply AlbumImages(Call call) =>
            Reply.Xml(new XElement("UserImageList", Album.Elements("UserImages").Where(i => (string)i.Attribute("Owner") == call["id"])
                .Skip(call.Int("offset")).Take(call.Int("count", 12)).Select(i => new XElement("UserImages",
                    new[] { "Id", "Name" }.Select(n => new XElement(n, (string)i.Attribute(n))),
                    new[] { "Thumburl", "Url" }.Select(n => new XElement(n, AlbumPictureUrl((string)i.Attribute(n)))),
                    new XElement("CommentsNumber", Album.Elements("Comment").Count(c => (string)c.Attribute("Image") == (string)i.Attribute("Id")))))));

        // POST album/comments/ (image, offset, count) -> Messages
        [Route("album/comments")]
        static Reply AlbumComments(Call call) =>
            Reply.Xml(new XElement("Messages", Album.Elements("Comment").Where(c => (int)c.Attribute("Image") == call.Int("image"))
                .Skip(call.Int("offset")).Take(call.Int("count", 20)).Select(c => new XElement("Message",
                    new[] { "ID", "Content", "FromUserName", "FromUserID", "Time" }.Select(n => new XElement(n, (string)c.Attribute(n)))))));

        // POST album/comment/delete/ (id, image) -> Response; the image's owner or the comment's writer may delete it.
        [Route("album/comment/delete")]
        static Reply DeleteAlbumComment(Call call)
        {
            User user = SessionUser(call);
            XElement c = Album.Elements("Comment").FirstOrDefault(e => (int)e.Attribute("ID") == call.Int("id") && (int)e.Attribute("Image") == call.Int("image"));
            if (user == null || c == null) return Generic(0, "No such comment.");
            XElement image = Album.Elements("UserImages").First(i => (int)i.Attribute("Id") == call.Int("image"));
            if ((uint)c.Attribute("FromUserID") != user.PlayerID && (uint)image.Attribute("Owner") != user.PlayerID) return Generic(0, "Not your comment.");
            c.Remove();
            return Generic(1, "Comment deleted");
        }

        // POST album/images/delete/ (ids, comma separated) -> Response; only the user's own images go, with their comments.
        [Route("album/images/delete")]
        static Reply DeleteAlbumImages(Call call)
        {
            User user = SessionUser(call);
            string[] ids = call["ids"].Split(',');
            var images = Album.Elements("UserImages").Where(i => ids.Contains((string)i.Attribute("Id"))).ToList();
            if (user == null || images.Count == 0) return Generic(0, "No such image.");
            if (images.Any(i => (uint)i.Attribute("Owner") != user.PlayerID)) return Generic(0, "Not your image.");
            Album.Elements("Comment").Where(c => ids.Contains((string)c.Attribute("Image"))).Remove();
            images.Remove();
            return Generic(1, "Images deleted");
        }
    }
}
