// Part of the Unity engine stand-in: Font (values held).
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Material material { get; set; }
    }
}
