/*
 * Defines a post-processing and camera zone. A zone marked as the global default makes itself
 * current in Awake. Once the local player exists, it applies its clip planes and field of view,
 * then either a post profile or its individual legacy effect settings. Other zones need a collider
 * and take over when something in the local player's hierarchy enters their trigger, tweening
 * PostFX toward the current zone over TransitionTime. The static CurrentPostZone is shared by all
 * zones and holds the last one set by a global Awake or a trigger entry.
 */
using System;
using System.Collections;
using App;
using SpaceUnityLib;
using UnityEngine;
using UnityEngine.PostProcessing;

[Serializable]
[AddComponentMenu("")]
public class PostZoneBaseInternal : MonoBehaviour
{
	/// <summary>
	/// When true, the zone applies itself at startup and does not need a collider.
	/// </summary>
	public bool GlobalDefaultZone = true;

	[Header("Zone Settings")]
	public float TransitionTime;

	public float Priority;

	[Header("Post Profile")]
	public SpacePostProcessingProfile Profile;

	public bool AOOnly;

	[HideInInspector]
	public float DepthOfFieldNearPlane;

	[Header("Colour Grading")]
	public bool LookupEnabled;

	public Texture2D LookupTable;

	[Header("Bloom Settings")]
	[Comment("The following settings are depreciated. Use a Post Profile instead.", 40f, false)]
	public bool BloomEnabled = true;

	public float BloomThreshold = 1f;

	public float BloomIntensity = 0.1f;

	public PostBloomType BloomType = PostBloomType.Regular;

	[Header("Ambient Occlusion")]
	public bool AOEnabled = true;

	public float AOIntensity = 1.3f;

	[Header("Camera Settings")]
	public float FrustumMinimum = 0.3f;

	public float FrustumMaximum = 1520f;

	public float FieldOfView = 60f;

	[Header("Depth of Field Settings")]
	public bool DepthOfFieldEnabled = true;

	public float DepthOfFieldApertureFStops = 2.8f;

	[Range(0.001f, 1f)]
	public float DepthOfFieldFocalLength = 0.05f;

	[HideInInspector]
	public float DepthOfFieldMaxBlur = 20f;

	[HideInInspector]
	public float DepthOfFieldFarPlane = 1f;

	[Header("Vignetting")]
	public bool VignetteEnabled = true;

	public Color VignetteColor = Color.black;

	public float VignetteStrength = 9f / 100f;

	[Header("Anamorphic Flares")]
	public bool AnamorphicEnabled;

	public Color AnamorphicColor = Color.black;

	public float AnamorphicIntensity = 1f;

	public float AnamorphicTheshold = 0.75f;

	public float AnamorphicSpread = 1f;

	public bool AnamorphicVertical;

	[Header("Lens Dirt")]
	public bool LensDirtEnabled = true;

	public Texture2D LensDirtTexture;

	public float LensDirtThreshold = 1f;

	public float LensDirtIntensity = 1f;

	[Header("Chromatic Aberration")]
	public bool ChromaticAberrationEnabled = true;

	public float ChromaticAberrationStrength = 2f;

	public float ChromaticAberrationBlur = 3f / 10f;

	[Header("Image Sharpening")]
	public bool SharpeningEnabled = true;

	public float SharpeningStrength = 3f;

	[Header("Reflections")]
	public bool ReflectionsEnabled = true;

	public float ReflectionStrength = 1f;

	[Header("Global Fog")]
	public bool GlobalFogEnabled = true;

	[Header("Atmospheric Scattering")]
	public bool ScatteringEnabled = true;

	public float ScatteringAirIntensity = 1f;

	public float ScatteringAirHeightFalloff = 0.001f;

	public float ScatteringFogStartDistance;

	public float ScatteringHazeIntensity = 1f;

	public float ScatteringHazeHeightFalloff = 0.003f;

	public float ScatteringHazeDirection = 0.8f;

	public float ScatteringHazeDirectRatio = 0.8f;

	public float ScatteringFogOpacity = 0.5f;

	public float ScatteringFogIntensity = 2.5f;

	public float ScatteringFogFalloff = 0.9f;

	public float ScatteringFogHeightFalloff = 0.03f;

	public float ScatteringFogDirection = 0.7f;

	public Color ScatteringAmbientColor = new Color32(116, 125, 135, byte.MaxValue);

	public Color ScatteringLightColor = new Color32(byte.MaxValue, 120, 60, byte.MaxValue);

	[Header("Sun Shafts (God Rays)")]
	public bool SunShaftEnabled;

	public Color SunShaftThreshold = new Color(0.87f, 0.74f, 0.65f);

	public Color SunShaftColor = Color.white;

	public float SunShaftFalloff = 3f / 20f;

	public float SunShaftBlurSize = 4f;

	public int SunShaftBlurIterations = 2;

	public float SunShaftIntensity = 1.15f;

	/// <summary>
	/// Shared by all zones. The transition tween reads it on every update, so it names the latest
	/// zone rather than the zone that started the tween.
	/// </summary>
	private static PostZoneBaseInternal CurrentPostZone;

	public void Awake()
	{
		// A non-global zone without a collider can never fire its trigger, so it is disabled. A
		// global zone still continues to the setup below.
		if (((Component)this).GetComponent<Collider>() == null && !GlobalDefaultZone)
		{
			Debug.LogWarning((object)"Warning: Post Zone created without a collider.");
			((Behaviour)this).enabled = false;
		}
		if (GlobalDefaultZone)
		{
			CurrentPostZone = this;
			((MonoBehaviour)this).StartCoroutine(WaitForCameraSetupRoutine());
		}
	}

	/// <summary>
	/// Casts to SpacePostProcessingProfile, so passing a non-null profile of another type throws
	/// InvalidCastException.
	/// </summary>
	public void LoadProfile(PostProcessingProfile newProfile)
	{
		PostFXControllerBaseInternal.SetPostProfile((SpacePostProcessingProfile)newProfile);
	}

	private IEnumerator WaitForCameraSetupRoutine()
	{
		// Camera and effects are applied only after the local player exists, and this loop polls
		// once per frame until then.
		while (WorldManager.GetLocalPlayer() == null)
		{
			yield return null;
		}
		// When this check returns true, the near plane is forced to 0.3 regardless of the
		// inspector value.
		if (PlatformChecks.GetPlatformAppId())
		{
			FrustumMinimum = 0.3f;
		}
		CameraManager.SetCameraProperties(FieldOfView, FrustumMinimum, FrustumMaximum);
		// On feature-locked VR, camera properties are still set but no post effects are applied.
		if (PlatformChecks.IsFeatureLocked() && AvatarFeatures.IsVR())
		{
			yield break;
		}
		// A profile takes precedence and ends the routine, so the legacy toggles below are
		// skipped.
		if (Profile != null)
		{
			PostFXControllerBaseInternal.SetPostProfile(Profile);
			yield break;
		}
		PostFXControllerBaseInternal.ToggleBloom(BloomEnabled, BloomThreshold, BloomIntensity, BloomType);
		PostFXControllerBaseInternal.ToggleAO(AOEnabled, AOIntensity, AOOnly);
		PostFXControllerBaseInternal.ToggleDoF(DepthOfFieldEnabled, DepthOfFieldApertureFStops, DepthOfFieldFocalLength);
		// A disabled lookup passes a null table rather than a flag.
		PostFXControllerBaseInternal.ToggleLUT(LookupEnabled ? LookupTable : null, 1f, 1f);
		PostFXControllerBaseInternal.ToggleVignette(VignetteEnabled, VignetteColor, VignetteStrength);
		PostFXControllerBaseInternal.ToggleAnamorphic(AnamorphicEnabled, AnamorphicColor, AnamorphicIntensity, AnamorphicTheshold, AnamorphicSpread, AnamorphicVertical);
		PostFXControllerBaseInternal.ToggleLensDirt(LensDirtEnabled, LensDirtThreshold, LensDirtTexture, LensDirtIntensity);
		PostFXControllerBaseInternal.ToggleChromaticAberrationPost(ChromaticAberrationEnabled, ChromaticAberrationStrength, ChromaticAberrationBlur);
		// Sharpening has no enable flag of its own, so the disabled case is expressed as strength
		// 0.
		PostFXControllerBaseInternal.ToggleSharpenStrength(SharpeningEnabled ? SharpeningStrength : 0f);
		PostFXControllerBaseInternal.ToggleGodrays(SunShaftEnabled, SunShaftThreshold, SunShaftColor, SunShaftFalloff, SunShaftBlurSize, SunShaftBlurIterations, SunShaftIntensity);
	}

	private void OnTriggerEnter(Collider other)
	{
		// Ignores colliders outside the local player's hierarchy, and ignores everything while no
		// local player exists.
		var localPlayer = WorldManager.GetLocalPlayer();
		// The local player's character controller sits on PlayerChar, the avatar's parent.
		if (localPlayer == null || !((Component)other).transform.IsChildOf((localPlayer.transform.parent != null) ? localPlayer.transform.parent : localPlayer.transform))
		{
			return;
		}
		CurrentPostZone = this;
		// Cancels only the tweens on this zone's GameObject before starting a new one, so
		// re-entering restarts the transition.
		LeanTween.cancel(((Component)this).gameObject);
		// The tween's 0 to 1 value is ignored. Each update over TransitionTime calls
		// TransitionToPostZone with whatever zone is current.
		LeanTween.value(((Component)this).gameObject, (float value) =>
		{
			PostFXControllerBaseInternal.TransitionToPostZone(CurrentPostZone);
		}, 0f, 1f, TransitionTime);
	}

	private void OnTriggerExit(Collider other)
	{
	}
}
