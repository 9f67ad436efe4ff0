// Region icons: a region of data.xml with an Icon="region/icon/?id=<id>" attribute shows this small PNG as its brand image.
using System;

namespace WorldServer
{
    public static partial class Program
    {
        static readonly byte[] regionIcon = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP438AARwzEcQB+ohfxXaFgBQAAAABJRU5ErkJggg==");

        // GET region/icon/ (id) -> the PNG, for a region that has an icon
        [Route("region/icon")]
        static Reply RegionIcon(Call call) =>
            world.Regions.TryGetValue(call.Int("id"), out var r) && r.Attribute("Icon") != null ? new Reply { ContentType = "image/png", Body = regionIcon } : Reply.NotFound("region icon " + call["id"]);
    }
}
