/*
 * A preset asset whose context-menu action rebuilds scene lighting. It writes the fog values to
 * RenderSettings, then removes the previous preset root, the global default post zone components
 * and the active directional lights. It then builds a new root with one directional light per
 * Lights entry and, when a post profile is set, a global post zone. FindType resolves the post
 * zone type by name across all loaded assemblies.
 */
using System;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.PostProcessing;

public class SmartLightingPresetBaseInternal : ScriptableObject
{
	public SmartLightingLightPresetData[] Lights;
	public SmartLightingAmbientData Ambient;
	public PostProcessingProfile PostProfile;
	
	public string Name;
	[TextArea]
	public string Description;
	public Texture2D Preview;
	
	[ContextMenu("Apply to Scene")]
	public void ApplyToScene()
	{
		RenderSettings.fog = Ambient.Fog;
		RenderSettings.fogColor = Ambient.FogColor;
		RenderSettings.fogDensity = Ambient.FogDensity;
		RenderSettings.fogEndDistance = Ambient.FogEndDistance;
		RenderSettings.fogStartDistance = Ambient.FogStartDistance;
		RenderSettings.fogMode = Ambient.FogMode;
		
		// Only one active marker is found, and its whole object is recorded for Undo before it is
		// deleted.
		var old = GameObject.FindObjectOfType<SmartLightingInstanceBaseInternal>();
		if(old != null)
		{
			Undo.RegisterCompleteObjectUndo(old.gameObject, "Delete old SLIBI");
			GameObject.DestroyImmediate(old.gameObject);
		}
		
		// Only the zone components flagged as global default are destroyed; their game objects
		// stay in the scene.
		var zones = GameObject.FindObjectsOfType<PostZoneBaseInternal>().Where(a => a.GlobalDefaultZone);
		foreach(var zone in zones)
		{
			GameObject.DestroyImmediate(zone);
		}
		
		// Other light types are kept, and any VolumetricLight on the same object is removed along
		// with each directional light.
		var lights = GameObject.FindObjectsOfType<Light>().Where(a => a.type == LightType.Directional);
		foreach(var light in lights)
		{
			var volumetric = light.GetComponent<VolumetricLight>();
			if(volumetric != null)
			{
				GameObject.DestroyImmediate(volumetric);
			}
			
			GameObject.DestroyImmediate(light);
		}
		
		var instantiate = new GameObject("Smart Lighting Presets");
		var mainscript = instantiate.AddComponent<SmartLightingInstanceBaseInternal>();
		// Each entry becomes a child named Directional Light; an empty array leaves the root with
		// no lights.
		foreach(var preset in Lights)
		{
			var childlight = new GameObject("Directional Light");
			childlight.transform.parent = instantiate.transform;
			var light = childlight.AddComponent<Light>();
			light.type = LightType.Directional;
			
			childlight.transform.rotation = preset.Rotation;
			light.shadows = preset.Shadows;
			light.intensity = preset.Intensity;
			light.lightmapBakeType = preset.Mode;
			light.bounceIntensity = preset.BounceIntensity;
			
			if(preset.VolumetricEnabled)
			{
				var volumetric = light.gameObject.AddComponent<VolumetricLight>();
				volumetric.ExtinctionCoef = preset.VolumetricExtinctionCoef;
				volumetric.Noise = preset.VolumetricNoise;
				volumetric.NoiseIntensity = preset.VolumetricNoiseIntensity;
				volumetric.NoiseIntensityOffset = preset.VolumetricNoiseIntensityOffset;
				volumetric.NoiseScale = preset.VolumetricNoiseScale;
				volumetric.NoiseVelocity = preset.VolumetricNoiseVelocity;
				volumetric.SampleCount = preset.VolumetricSampleCount;
				volumetric.ScatteringCoef = preset.VolumetricScatteringCoef;
				volumetric.SkyboxExtinctionCoef = preset.VolumetricSkyboxExtinctionCoef;
				volumetric.GroundLevel = preset.VolumetricGroundLevel;
				volumetric.HeightFog = preset.VolumetricHeightFog;
				volumetric.HeightScale = preset.VolumetricHeightScale;
			}
		}
		
		if(PostProfile != null)
		{
			var postChild = new GameObject("Post Settings");
			postChild.transform.parent = instantiate.transform;
			// If the type lookup fails, an error is logged and the Post Settings child is left
			// without a zone component.
			var postType = FindType("PostZoneBaseInternal");
			if(postType == null)
			{
				Debug.LogError("Unable to find Post Zone type?");
				return;
			}
			
			var post = postChild.AddComponent(postType) as PostZoneBaseInternal;
			// The as cast yields null when the profile is not a SpacePostProcessingProfile.
			post.Profile = PostProfile as SpacePostProcessingProfile;
			post.GlobalDefaultZone = true;
		}
	}
	
	/// <summary>
	/// Type.GetType with a bare name searches only the calling assembly and mscorlib, so the loop
	/// scans every loaded assembly and returns the first match, or null.
	/// </summary>
	public static Type FindType(string qualifiedTypeName)
	{
		var t = Type.GetType(qualifiedTypeName);

		if(t != null)
		{
			return t;
		}

		foreach(var asm in AppDomain.CurrentDomain.GetAssemblies())
		{
			t = asm.GetType(qualifiedTypeName);
			if(t != null)
			{
				return t;
			}
		}
		
		return null;
	}
}
