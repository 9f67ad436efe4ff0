/*
 * Builds a top-down map image of the active scene. Start registers the component as the shared
 * instance, measures the scene's ground extent, and places an instantiated orthographic camera
 * above its centre. That camera then renders once into a 2048×2048 render texture. RefreshMapImage
 * only records a time and clears a flag, so Update renders again once, after that time is more
 * than 10 seconds old. The render texture is destroyed together with the component.
 */
using System;
using App;
using UnityEngine;
using UnityEngine.SceneManagement;

[AddComponentMenu("")]
public class MapRendererBaseInternal : BaseScript {
	public MapIcons[] MapIcons = new MapIcons[]
	{
			new MapIcons(){ Icon = null, 
				Name = LandmarkType.LandingZone },
			new MapIcons(){ Icon = null, 
				Name = LandmarkType.Area },
			new MapIcons(){ Icon = null, 
				Name = LandmarkType.Shop },
			new MapIcons(){ Icon = null, 
				Name = LandmarkType.Quest },
			new MapIcons(){ Icon = null, 
				Name = LandmarkType.Activity },
			new MapIcons(){ Icon = null, 
				Name = LandmarkType.Teleport },
			new MapIcons(){ Icon = null, 
				Name = LandmarkType.Music }
	};
	private float _duringTime;
	public float ZoomPercent = 0.25f;
	private float _zoomPercent;
	private Vector2 _mousePos = Vector2.zero;
	private Vector2 _scrollPos = Vector2.zero;
	private Vector2 _dstScrollPos = Vector2.zero;
	private Vector2 _startScrollPos = Vector2.zero;
	private float _startTime;
	private float _moveSpeed = 100f;
	private float _boundWidth;
	private float _boundHeight;
	private float _cornerWidth = 50f;
	private Rect _renderRect;
	public Rect MapBounds = new Rect(0f, 0f, 1000f, 1000f);
	private Rect _mapControlBoxRect;
	private Rect _mapControlLabelRect;
	private Rect _zoomSliderRect;
	private Rect _switchRect;
	private int _lastScreenHeight;
	private int _lastScreenWidth;
	private int _lastQualityLevel;
	/// <summary>
	/// Static, so the component that started last is the one Instance returns.
	/// </summary>
	protected static MapRendererBaseInternal _mapRender;
	private MapState _mapState;
	private MapType _mapType;
	public bool CanUseMap = false;
	public GameObject OrthoMapCamera;
	public RenderTexture MapTexture;
	public float MapHeightOffset = 0f;
	private Camera _orthoInstance;
	/// <summary>
	/// Both fields are static and so are shared by every instance. With their starting values, one
	/// re-render happens once Time.time passes 10, even if RefreshMapImage is never called.
	/// </summary>
	private static float _lastMapRefreshTime = 0f;
	private static bool _lastMapRefreshed = false;

	public static MapRendererBaseInternal Instance {
		get {
			return _mapRender;
		}
	}

	/// <summary>
	/// InitLocalMap replaces MapBounds, so it has to run before the bound sizes are copied below.
	/// </summary>
	public void Start() {
		_mapRender = this;
		CanUseMap = true;
		InitLocalMap();
		if (_mapType == MapType.Local) {
			_boundWidth = MapBounds.width;
			_boundHeight = MapBounds.height;
		}
	}

	private void Update() {
		// The re-render waits until the last refresh request is more than 10 seconds old. The flag
		// then stops any further renders until RefreshMapImage clears it again.
		if(_lastMapRefreshTime + 10f < Time.time) {
			if (_lastMapRefreshed == false) {
				if (_orthoInstance != null) {
					_orthoInstance.Render();
					_lastMapRefreshed = true;
				}
			}
		}
	}

	public void OnDestroy() {
		if (MapTexture != null) {
			DestroyImmediate(MapTexture);
		}
	}

	/// <summary>
	/// Returns the map area as an x/z rectangle. As a side effect it sets MapHeightOffset, which
	/// InitLocalMap uses for the camera height.
	/// </summary>
	private Rect GetBounds() {
		if (Terrain.activeTerrain != null) {
			Vector3 position = Terrain.activeTerrain.GetPosition();
			MapHeightOffset = position.y;
			return new Rect(position.x, 
				position.z, Terrain.activeTerrain.terrainData.size.x, 
				Terrain.activeTerrain.terrainData.size.z);
		}
		// The starting values are ±50000 sentinels. If no transforms are found, min stays 50000
		// and max stays -50000, so the rectangle width comes out as -100000.
		Vector3 rootMax = new Vector3(-50000f, -50000f, -50000f);
		Vector3 rootMin = new Vector3(50000f, 50000f, 50000f);
		GameObject[] rootGameObjects = SceneManager.GetActiveScene().GetRootGameObjects();
		for(int i = 0; rootGameObjects != null && i < rootGameObjects.Length; i++) {
			if (rootGameObjects[i].name.Contains("INTERNAL_") == false) {
				Transform[] transforms = rootGameObjects[i].GetComponentsInChildren<Transform>();
				foreach(Transform t in transforms) {
					rootMax = Vector3.Max(t.position, rootMax);
					rootMin = Vector3.Min(t.position, rootMin);
				}
			}
		}

		// The offset is the middle of the vertical extent. For example, objects spanning y 0 to 40
		// give an offset of 20.
		MapHeightOffset = (rootMax.y + rootMin.y) / 2f;
		return new Rect(rootMin.x, rootMin.z, rootMax.x - rootMin.x, rootMax.z - rootMin.z);
	}

	private void InitLocalMap() {
		MapBounds = GetBounds();
		
		// This only logs the problem; setup continues with the degenerate bounds.
		if(MapBounds.width == 0f || MapBounds.height == 0f) {
			Debug.LogError("Map has zero dimensions");
		}
		Debug.Log("Map Bounds: " + MapBounds + " center: " + MapBounds.center.ToString() + " height offset: " + MapHeightOffset.ToString());
		GameObject orthoInstance = Instantiate(OrthoMapCamera);
		if (orthoInstance != null) {
			_orthoInstance = ComponentFinder.GetCamera(orthoInstance);
			Vector2 c = MapBounds.center;
			// The camera sits 150 units above the height offset, over the centre of the bounds.
			_orthoInstance.transform.position = new Vector3(c.x, 150f + MapHeightOffset, c.y);
		}
		
		MapTexture = new RenderTexture(2048, 2048, 24);
		_orthoInstance.targetTexture = MapTexture;
		// An orthographic size is half the visible extent, taken here from the bounds width on a
		// square texture. For example, a 1000-wide map gives a size of 500.
		_orthoInstance.orthographicSize = MapBounds.width / 2f;
		PerformanceControllerBaseInternal pc = CameraManager.MainCamera.GetComponent<PerformanceControllerBaseInternal>();
		_lastQualityLevel = pc.QualityPreset;
		_orthoInstance.Render();

	}

	/// <summary>
	/// This defers the render instead of doing it now; Update performs it after the 10-second
	/// delay.
	/// </summary>
	internal void RefreshMapImage() {
		_lastMapRefreshTime = Time.time;
		_lastMapRefreshed = false;
	}
}
