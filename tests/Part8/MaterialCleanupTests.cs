/*
 * Checks that the material cleanup menu command repoints materials whose texture files have
 * byte-identical contents at the first such texture, and leaves a texture with different bytes on
 * its own material. Png builds the image bytes. Textured writes them under Assets, loads them as a
 * texture and puts a material using it on a new scene renderer, so the command can find it.
 */
using System.IO;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class MaterialCleanupTests
{
	/// <summary>
	/// Fills a 2x2 texture with one color and returns its PNG encoding.
	/// </summary>
	static byte[] Png(Color c)
	{
		var t = new Texture2D(2, 2);
		t.SetPixels(new[] { c, c, c, c });
		return t.EncodeToPNG();
	}

	static Material Textured(string file, byte[] png)
	{
		string path = "Assets/Part8Cleanup/" + file;
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, png);
		var mat = new Material(Shader.Find("Standard")) { mainTexture = AssetDatabase.LoadAssetAtPath<Texture2D>(path) };
		new GameObject(file).AddComponent<MeshRenderer>().sharedMaterial = mat;
		return mat;
	}

	[Fact]
	public void OarMaterialCleanupPointsByteIdenticalTexturesAtTheFirstCopy()
	{
		PlayMode.Reset();
		// One byte array is written to all three brick files, so their contents match exactly
		// whatever the encoder produces.
		var red = Png(Color.red);
		var first = Textured("brick.png", red);
		var copy = Textured("brick 1.png", red);
		var copy2 = Textured("brick 2.png", red);
		var other = Textured("stone.png", Png(Color.gray));
		// Captured before the command runs, so the later assertion can prove the gray texture was
		// left in place.
		var otherTexture = other.mainTexture;

		UnityEditor.StandIn.Menu.Run("Space/Tools/OAR Material Cleanup");

		Assert.Same(first.mainTexture, copy.mainTexture);
		Assert.Same(first.mainTexture, copy2.mainTexture);
		Assert.Same(otherTexture, other.mainTexture);
		Assert.NotSame(first.mainTexture, other.mainTexture);
	}
}
