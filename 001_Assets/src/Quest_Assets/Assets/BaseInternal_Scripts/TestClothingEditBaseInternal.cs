/*
 * Test component that recolours a skinned mesh's material with three immediate-mode colour pickers
 * drawn in a fixed screen area. Start keeps the material's starting main texture, and each OnGUI
 * pass draws the pickers. Whenever any picker returns true, the texture is rebuilt from that kept
 * original using all three current colours and assigned back to the material. The App namespace
 * adds small holders for unit axes, a position array and three textures.
 */
using UnityEngine;
using UnityEngine.UI;
using App;

[AddComponentMenu("")]
public class TestClothingEditBaseInternal : MonoBehaviour {
	public GUISkin Skin;
	public Texture2D ColorPickerTexture;

	public SkinnedMeshRenderer TestMaterial;

	bool picker1,picker2,picker3;

	Color color1;
	Color color2;
	Color color3;

	Texture2D OriginalMainTexture;
	Texture2D GeneratedTexture;

	public void Start() {
		// Kept so each rebuild starts from the untouched source rather than an already recoloured
		// texture; must run before OnGUI rebuilds anything.
		OriginalMainTexture = (Texture2D)TestMaterial.material.mainTexture;
	}

	public void OnGUI(){
		GUI.skin = Skin;
		GUILayout.BeginArea (new Rect (50f, 50f, 500f, 500f));

			if(ColorPickerGui.UI_ColorPicker(ref picker1,ref color1,ref ColorPickerTexture, 0f, false))
			{
				// The previous GeneratedTexture is passed back in, and all three colours go in
				// even though only color1 changed.
				GeneratedTexture = ShaderMaterials.ColourReplaceXYZ(OriginalMainTexture,color1,color2,color3,GeneratedTexture, false);
				TestMaterial.material.mainTexture = GeneratedTexture;
			}
			if(ColorPickerGui.UI_ColorPicker(ref picker2,ref color2,ref ColorPickerTexture, 0f, false))
			{
				GeneratedTexture = ShaderMaterials.ColourReplaceXYZ(OriginalMainTexture,color1,color2,color3,GeneratedTexture, false);
				TestMaterial.material.mainTexture = GeneratedTexture;
			}
			if(ColorPickerGui.UI_ColorPicker(ref picker3,ref color3,ref ColorPickerTexture, 0f, false))
			{
				GeneratedTexture = ShaderMaterials.ColourReplaceXYZ(OriginalMainTexture,color1,color2,color3,GeneratedTexture, false);
				TestMaterial.material.mainTexture = GeneratedTexture;
			}

		GUILayout.EndArea ();
	}
}

namespace App{
	internal class UnitAxes{ 
		/// <summary>
		/// Unit X, Y and Z vectors, in that order.
		/// </summary>
		static readonly Vector3[] Axes = new Vector3[] {new Vector3 (1,0,0),new Vector3 (0,1,0),new Vector3 (0,0,1)};
	}

	internal class PositionBuffer{ 
		public Vector3[] Positions;	
	}

	internal class TextureSet{ 
		public Texture2D SourceTexture;
		public Texture2D ColorTexture;
		public Texture2D OutputTexture;
	}
}
