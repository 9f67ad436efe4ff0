// The album's pictures: a grey PNG of the image's Size="WxH" (8x8 when none), at the address the image list hands out.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static string AlbumPictureUrl(string path) => "http://127.0.0.1:" + port + "/worldapi/album/picture/?path=" + Uri.EscapeDataString(path);

        // GET album/picture/ (path: an image's Thumburl or Url) -> the PNG
        [Route("album/picture")]
        static Reply AlbumPicture(Call call)
        {
            XElement i = Album.Elements("UserImages").FirstOrDefault(e => (string)e.Attribute("Thumburl") == call["path"] || (string)e.Attribute("Url") == call["path"]);
            if (i == null) return Reply.NotFound("album picture " + call["path"]);
            int[] size = ((string)i.Attribute("Size") ?? "8x8").Split('x').Select(int.Parse).ToArray();
            return new Reply { ContentType = "image/png", Body = GreyPng(size[0], size[1]) };
        }

        static byte[] GreyPng(int w, int h)
        {
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
                for (int y = 0; y < h; y++) { z.WriteByte(0); z.Write(Enumerable.Repeat((byte)128, w).ToArray()); }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            void Chunk(string type, byte[] data)
            {
                byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
                uint crc = 0xFFFFFFFF;
                foreach (byte b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1))); }
                png.Write(BigEndian((uint)data.Length)); png.Write(body); png.Write(BigEndian(~crc));
            }
            Chunk("IHDR", BigEndian((uint)w).Concat(BigEndian((uint)h)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray());
            Chunk("IDAT", pixels.ToArray());
            Chunk("IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
    }
}
