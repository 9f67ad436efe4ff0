/*
 * Collects a list of asset paths and hands it to Pack. Pack exports those paths as a .unitypackage
 * into a temporary folder, then zips that package with an item.json manifest at the given path.
 * The manifest holds the ID, the type, the main path, the scene paths and the asset list. Pack
 * creates and deletes the temporary folder itself.
 */
using System.IO;
using System.Linq;
using Ionic.Zip;
using space.ValviVik;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SpacePackUtility
{
    // Packs an item (its asset and, optionally, the assets it depends on, scripts aside) as a .unitypackage inside a zip for Curator.
    public static class UnityPackager
    {
        /// <summary>
        /// Matched with Contains, so a directory name anywhere in a path excludes it. Only the
        /// single-item overload applies this filter.
        /// </summary>
        public static readonly string[] IgnoreDirectories = { "Artist Project", "Runtime Project", "SpacePack" };
        /// <summary>
        /// Matched with a case-sensitive EndsWith on the path.
        /// </summary>
        static readonly string[] ScriptTypes = { ".cs", ".js", ".dll", ".boo", ".jslib" };

        public static void PackageAssets(bool includeDependencies, string zipFile, VirtualGoodBaseInternal vg)
        {
            var main = AssetDatabase.GetAssetPath(vg.gameObject);
            // GetDependencies also returns the asset itself. Main is appended again after
            // filtering, so it stays even if a filter would drop it, and Distinct removes the
            // duplicate.
            var paths = (includeDependencies ? AssetDatabase.GetDependencies(main) : new string[0])
                .Where(p => !ScriptTypes.Any(p.EndsWith) && !IgnoreDirectories.Any(p.Contains))
                .Concat(new[] { main }).Distinct().ToArray();
            Pack(paths, zipFile, vg, main, new string[0]);
        }

        // A region: its scenes and the assets given (taken as they are; their dependencies added when asked).
        public static void PackageAssets(string[] assets, bool includeDependencies, string zipFile, Scene[] scenes, VirtualGoodBaseInternal vg)
        {
            // Dependencies found here are not filtered for scripts or ignored directories.
            var paths = (includeDependencies ? AssetDatabase.GetDependencies(assets) : assets).Distinct().ToArray();
            var scenePaths = scenes.Select(s => s.path).ToArray();
            // The main entry is the first scene path, or null when no scenes are given.
            Pack(paths, zipFile, vg, scenePaths.FirstOrDefault(), scenePaths);
        }

        static void Pack(string[] paths, string zipFile, VirtualGoodBaseInternal vg, string main, string[] scenes)
        {
            // The folder is named after the zip: "out/Hat.zip" gives "<temp>/Hat". CreateDirectory
            // does nothing if it already exists.
            var dir = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(zipFile));
            Directory.CreateDirectory(dir);
            var package = Path.Combine(dir, "Item.unitypackage");
            AssetDatabase.ExportPackage(paths, package, ExportPackageOptions.Default);
            using (var zip = new ZipFile())
            {
                // An empty directory path puts the package at the zip's root.
                zip.AddFile(package, "");
                // JsonUtility writes the public fields of PackageInfo, which needs the
                // Serializable attribute below.
                zip.AddEntry("item.json", JsonUtility.ToJson(new PackageInfo { id = vg.ID, type = vg.Type.ToString(), main = main, scenes = scenes, assets = paths }));
                zip.Save(zipFile);
            }
            // Recursive delete after the zip is saved; it is skipped if an earlier step throws.
            Directory.Delete(dir, true);
        }

        [System.Serializable]
        class PackageInfo { public int id; public string type; public string main; public string[] scenes; public string[] assets; }
    }
}
