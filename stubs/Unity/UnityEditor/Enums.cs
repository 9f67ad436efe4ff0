// Part of the Unity engine stand-in (editor side).
using System;

namespace UnityEditor
{
	public enum MessageType { None, Info, Warning, Error }
	public enum MouseCursor { Arrow, Text, ResizeVertical, ResizeHorizontal }
	public enum PrefabType { None, Prefab, ModelPrefab, PrefabInstance, ModelPrefabInstance, MissingPrefabInstance, DisconnectedPrefabInstance, DisconnectedModelPrefabInstance }
	public enum ReplacePrefabOptions { Default = 0, ConnectToPrefab = 1, ReplaceNameBased = 2 }
	[Flags] public enum ExportPackageOptions { Default = 0 }
	[Flags] public enum StaticEditorFlags { LightmapStatic = 1, ContributeGI = 1, OccluderStatic = 2, BatchingStatic = 4, NavigationStatic = 8, OccludeeStatic = 16, OffMeshLinkGeneration = 32, ReflectionProbeStatic = 64 }
	public enum BuildTargetGroup { Unknown = 0, Standalone = 1 }
	public enum BuildTarget
	{
		StandaloneOSX = 2, StandaloneOSXIntel = 4, StandaloneWindows = 5, iOS = 9, Android = 13, StandaloneLinux = 17,
		StandaloneWindows64 = 19, WebGL = 20, WSAPlayer = 21, StandaloneLinux64 = 24, StandaloneLinuxUniversal = 25,
		WP8Player = 26, StandaloneOSXIntel64 = 27, BlackBerry = 28
	}
	public enum TextureImporterType { Default = 0, NormalMap = 1, GUI = 2, Sprite = 8 }
	/// <summary>
	/// Unity's enum has many more formats; only these few are declared here.
	/// </summary>
	public enum TextureImporterFormat { Automatic = -1, DXT1 = 10, DXT5 = 12, DXT1Crunched = 28, DXT5Crunched = 29 }
	public enum TextureImporterCompression { Uncompressed, Compressed, CompressedHQ, CompressedLQ }
	public enum SerializedPropertyType
	{
		Generic = -1, Integer = 0, Boolean, Float, String, Color, ObjectReference, LayerMask, Enum, Vector2, Vector3, Vector4,
		Rect, ArraySize, Character, AnimationCurve, Bounds, Gradient, Quaternion
	}
}
