using UnityEngine;
using UnityEngine.Rendering;

namespace App
{
	internal static partial class ClothingCoverage
	{
		// Clothing preview lighting: the scene's lights, ambient and fog give way to a flat ambient and a key light on the target.
		internal static void SetPreviewMode(Transform target)
		{
			if (!_active)
			{
				_savedLights = System.Array.FindAll(Object.FindObjectsOfType<Light>(), l => l.enabled);
				foreach (Light light in _savedLights)
				{
					light.enabled = false;
				}
				_savedAmbientMode = RenderSettings.ambientMode;
				_savedAmbientColor = RenderSettings.ambientLight;
				_savedAmbientIntensity = RenderSettings.ambientIntensity;
				_savedFog = RenderSettings.fog;
				RenderSettings.ambientMode = AmbientMode.Flat;
				RenderSettings.ambientLight = new Color(0.6f, 0.6f, 0.6f);
				RenderSettings.ambientIntensity = 1f;
				RenderSettings.fog = false;
				_active = true;
			}
			_restorePending = false;
			SetCloudMat(target);
		}

		internal static void SetPreviewMode(bool on)
		{
			if (on)
			{
				SetPreviewMode((Transform)null);
				return;
			}
			HideCloudMat();
			if (!_active)
			{
				return;
			}
			foreach (Light light in _savedLights)
			{
				if (light != null)
				{
					light.enabled = true;
				}
			}
			RenderSettings.ambientMode = _savedAmbientMode;
			RenderSettings.ambientLight = _savedAmbientColor;
			RenderSettings.ambientIntensity = _savedAmbientIntensity;
			RenderSettings.fog = _savedFog;
			_savedLights = null;
			_active = false;
			_restorePending = false;
			if (WorldManager.GetPlayerAvatar() != null && !HasMinimumCoverage)
			{
				HintManager.ShowNotice("Clothing", _coverageMessage, Constants.NoticeType.Info);
			}
		}

		// The customisation window: preview lighting while it is open; closing asks for the restore, SuppressCamera() does it.
		internal static void SuppressCamera(Transform target)
		{
			SetPreviewMode(target);
		}

		internal static void SuppressCamera(bool on)
		{
			if (on)
			{
				SetPreviewMode(true);
			}
			else
			{
				_restorePending = true;
			}
		}

		internal static void SuppressCamera()
		{
			if (_restorePending)
			{
				SetPreviewMode(false);
			}
		}

		// The key light of the preview, held by the given transform (a preview camera, the previewed avatar).
		internal static void SetCloudMat(Transform holder)
		{
			HideCloudMat();
			_holder = new GameObject("Clothing Preview Light");
			Light light = _holder.AddComponent<Light>();
			light.type = LightType.Directional;
			if (holder != null)
			{
				_holder.transform.SetParent(holder, false);
				_holder.transform.localRotation = Quaternion.Euler(20f, -30f, 0f);
			}
		}

		internal static void HideCloudMat()
		{
			if (_holder != null)
			{
				Object.Destroy(_holder);
				_holder = null;
			}
		}
	}
}
