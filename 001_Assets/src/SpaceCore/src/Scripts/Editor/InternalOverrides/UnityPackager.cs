using System.IO;
using System.Linq;
using Ionic.Zip;
using space.ValviVik;
using UnityEditor;
using UnityEngine;

namespace SpacePackUtility
{
    // Packs an item (its asset and, optionally, the assets it depends on, scripts aside) as a .unitypackage inside a zip for Curator.
    public static class UnityPackager
    {
        public static readonly string[] IgnoreDirectories = { "Artist Project", "Runtime Project", "SpacePack" };
        static readonly string[] ScriptTypes = { ".cs", ".js", ".dll", ".boo", ".jslib" };

        public static void PackageAssets(bool includeDependencies, string zipFile, VirtualGoodBaseInternal vg)
        {
            var main = AssetDatabase.GetAssetPath(vg.gameObject);
            var paths = (includeDependencies ? AssetDatabase.GetDependencies(main) : new string[0])
                .Where(p => !ScriptTypes.Any(p.EndsWith) && !IgnoreDirectories.Any(p.Contains))
                .Concat(new[] { main }).Distinct().ToArray();
            var dir = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(zipFile));
            Directory.CreateDirectory(dir);
            var package = Path.Combine(dir, "Item.unitypackage");
            AssetDatabase.ExportPackage(paths, package, ExportPackageOptions.Default);
            using (var zip = new ZipFile())
            {
                zip.AddFile(package, "");
                zip.AddEntry("item.json", JsonUtility.ToJson(new PackageInfo { id = vg.ID, type = vg.Type.ToString(), main = main, assets = paths }));
                zip.Save(zipFile);
            }
            Directory.Delete(dir, true);
        }

        [System.Serializable]
        class PackageInfo { public int id; public string type; public string main; public string[] assets; }
    }
}
