/*
 * Switches the camera and global fog between normal and underwater looks, based on the static
 * WaterZoneBaseInternal.PlayerInWater flag checked every Update. The Underwater property makes
 * each switch run once per transition. Entering saves the current RenderSettings fog before
 * applying the Underwater* values, and leaving restores the saved values.
 */
using UnityEngine;

[AddComponentMenu("")]
public class UnderwaterCameraEffectBaseInternal : MonoBehaviour
{
	public Color UnderwaterFogColor = new Color32(145, 203, 230, 0);
	public FogMode UnderwaterFogMode = FogMode.Exponential;
	public float UnderwaterFogDensity = .1f;
	public float UnderwaterFogStartDistance = 0;
	public float UnderwaterFogEndDistance = 50;

	private FogMode FogMode;
	private float FogNear;
	private float FogFar;
	private float FogDensity;
	private Color FogColor;

	public bool Underwater { get; set; }

	public void Awake()
	{
		BackupFogSettings();
	}

	void Update()
	{
		// Work happens only when the state changes, so fog settings edited while underwater are
		// overwritten on leaving.
		if (WaterZoneBaseInternal.PlayerInWater)
		{
			if (!Underwater) GoUnderwater();
		}
		else if (!WaterZoneBaseInternal.PlayerInWater)
		{
			if (Underwater) LeaveWater();
		}
	}

	void GoUnderwater()
	{
		Underwater = true;
		BackupFogSettings();
		LoadFogSettings();
		LoadBlurEffect();

		var camera = this.GetComponent<Camera>();
		camera.clearFlags = CameraClearFlags.SolidColor;
		camera.backgroundColor = UnderwaterFogColor;
	}

	void LeaveWater()
	{
		Underwater = false;
		ReloadFogSettings();
		UnloadBlurEffect();
		// Leaving always sets Skybox, whatever clear mode the camera had before entering.
		this.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
	}

	void LoadBlurEffect()
	{
	}

	void UnloadBlurEffect()
	{
	}

	void LoadFogSettings()
	{
		RenderSettings.fogColor = UnderwaterFogColor;
		RenderSettings.fogDensity = UnderwaterFogDensity;
		RenderSettings.fogMode = UnderwaterFogMode;
		RenderSettings.fogStartDistance = UnderwaterFogStartDistance;
		RenderSettings.fogEndDistance = UnderwaterFogEndDistance;
	}
	
	void ReloadFogSettings()
	{
		RenderSettings.fogColor = FogColor;
		RenderSettings.fogDensity = FogDensity;
		RenderSettings.fogMode = FogMode;
		RenderSettings.fogStartDistance = FogNear;
		RenderSettings.fogEndDistance = FogFar;
	}

	void BackupFogSettings()
	{
		FogMode = RenderSettings.fogMode;
		FogNear = RenderSettings.fogStartDistance;
		FogFar = RenderSettings.fogEndDistance;
		FogDensity = RenderSettings.fogDensity;
		FogColor = RenderSettings.fogColor;
	}
}
