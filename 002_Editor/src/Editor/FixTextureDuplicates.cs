/*
 * Repoints material main textures that are byte-identical copies of another texture to one shared
 * texture. The menu command collects the distinct materials of the renderers found in the loaded
 * scenes. It then walks them in order and groups their main textures by an MD5 of each texture's
 * source file. The first texture seen for a hash stays the original, and later matches are
 * recorded as duplicates and swapped out. Assets are saved afterwards so the changed materials
 * persist.
 */
using UnityEngine;
using UnityEditor;
using System.IO;
using System.Security.Cryptography;
using System;
using System.Collections.Generic;
using System.Linq;

static class FixTextureDuplicates
{
    /// <summary>
    /// One group of textures that share a content hash; Original is the texture that every material
    /// in the group ends up pointing to.
    /// </summary>
    private class Duplicate
    {
        public string MD5;
        public Texture Original;
        public List<Texture> Duplicates;
    }


    [MenuItem("Space/Tools/OAR Material Cleanup")]
    public static void FixIdenticalDuplicates()
    {
        try
        {
            var renderers = UnityEngine.Object.FindObjectsOfType<Renderer>();
            var materials = new List<Material>();

            for (var i = 0; i < renderers.Length; i++)
            {
                EditorUtility.DisplayProgressBar("Scanning renderers", "Scanning...", (float) i / renderers.Length);
                Renderer r = renderers[i];
                var mats = r.sharedMaterials;
                foreach (var m in mats)
                {
                    // Each material is kept once even when several renderers share it; null slots
                    // are kept here and skipped later.
                    if (!materials.Contains(m))
                    {
                        materials.Add(m);
                    }
                }
            }

            var duplicates = new List<Duplicate>();


            for (var j = 0; j < materials.Count; j++)
            {
                EditorUtility.DisplayProgressBar("Scanning & updating materials", "Scanning...", (float) j / materials.Count);
                var mat = materials[j];
                if (mat == null)
                {
                    continue;
                }

                var mt = mat.mainTexture;
                if (mt == null)
                {
                    continue;
                }
                
                var found = false;
                // This identity check avoids hashing again: a texture already seen as an original
                // is left alone, and a known duplicate is repointed without its file being read
                // again.
                foreach (var d in duplicates)
                {
                    if (d.Original == mt)
                    {
                        found = true;
                        break;
                    }

                    if (d.Duplicates.Any(t => t == mt))
                    {
                        mat.mainTexture = d.Original;
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    continue;
                }

                var hash = Hash(mt);


                var found2 = false;
                foreach (var d in duplicates)
                {
                    if (d.MD5 != hash)
                    {
                        continue;
                    }
                    d.Duplicates.Add(mt);
                    mat.mainTexture = d.Original;
                    found2 = true;

                    break;
                }

                if (found2)
                {
                    continue;
                }
                // No group matched, so this texture starts a new group as its original.
                duplicates.Add(new Duplicate()
                {
                    Duplicates = new List<Texture>(),
                    MD5 = hash,
                    Original = mt
                });
            }
        }
        finally
        {
            // The progress bar is cleared even if scanning throws, and in that case SaveAssets
            // below does not run.
            EditorUtility.ClearProgressBar();
        }

        AssetDatabase.SaveAssets();
    }

    

    public static string Hash(Texture tex)
    {
        var path = AssetDatabase.GetAssetPath(tex);
        // A texture with no file on disk gets a fresh random GUID, so it never matches another
        // texture's hash.
        if (!File.Exists(path))
            return Guid.NewGuid().ToString();
        return Md5Sum(File.ReadAllBytes(path));
    }

    public static string Md5Sum(byte[] strToEncrypt)
    {
        var bytes = strToEncrypt;

        // hash bytes
        var md5 = new MD5CryptoServiceProvider();
        var hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        var hashString = "";

        for (var i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, for example 10 as a padded to 0a; 16
            // hash bytes make 32 characters, so the final pad leaves the string as it is.
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
}
