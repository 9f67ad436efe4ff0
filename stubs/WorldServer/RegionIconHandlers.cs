// Region icons: a region of data.xml with an Icon="region/icon/?id=<id>" attribute shows a small grey PNG as its brand image.
namespace WorldServer
{
    public static partial class Program
    {
        // GET region/icon/ (id) -> the PNG, for a region that has an icon
        [Route("region/icon")]
        static Reply RegionIcon(Call call) =>
            world.Regions.TryGetValue(call.Int("id"), out var r) && r.Attribute("Icon") != null ? new Reply { ContentType = "image/png", Body = GreyPng(4, 4) } : Reply.NotFound("region icon " + call["id"]);
    }
}
