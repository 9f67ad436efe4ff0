/*
 * Turns a floor's lights, materials, settings and furniture into plain serializable arrays, and
 * reconciles a saved snapshot with a floor's current contents. FillFromFloor builds everything
 * from the floor's current defaults and furniture transforms. AddMissing keeps saved entries whose
 * IDs still exist on the floor, adds default entries for new IDs, and drops entries the floor no
 * longer has. The small classes below are the record types stored in those arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[Serializable]
public class SerializedFloor
{
	public string ID;

	public SerializedRoomItemTemplate[] MasterItems;
	public SerializedRoomItem[] Items;

	public SerializedRoomLight[] Lights;

	public SerializedRoomMaterial[] Materials;

	public SerializedRoomSetting[] Settings;

	public void FillFromFloor(RoomFloorBaseInternal rfbi, bool isFromDefault = false)
	{
		ID = rfbi.ID;

		// Intensity is stored as a 0..1 fraction of the light's range, e.g. min 0, max 2, default
		// 0.5 gives 0.25; InverseLerp clamps values outside the range.
		Lights = rfbi.Lights
			.Select(x => new SerializedRoomLight
			{
				ID = x.ID,
				Color = x.DefaultColor,
				Intensity = Mathf.InverseLerp(x.MinIntensity, x.MaxIntensity, x.DefaultIntensity)
			})
			.ToArray();

		Materials = rfbi.Materials
			.Select(x => new SerializedRoomMaterial
			{
				ID = x.ID,
				MaterialIndex = x.MaterialIDX,
				PlayerItemID = x.PlayerItemID,
				ResourcePath = x.ResourcePath,
			})
			.ToArray();

		Settings = rfbi.Settings
			.Select(x => new SerializedRoomSetting
			{
				ID = x.ID,
				State = x.DefaultState
			})
			.ToArray();

		// Templates are deduplicated by PlayerItemID, keeping the first piece in Furniture order,
		// so three chairs sharing ID 7 yield one template.
		MasterItems = rfbi.Furniture
			.Select(x => new SerializedRoomItemTemplate
			{
				ItemID = x.GameItemID,
				Name = x.ItemName,
				PlayerItemID = x.PlayerItemID,
				PrefabPath = x.PrefabPath
			})
			.GroupBy(x => x.PlayerItemID)
			.Select(x => x.First())
			.ToArray();

		// Items keep one entry per piece with no deduplication; each links to its template through
		// PlayerItemID.
		Items = rfbi.Furniture
			.Select(x =>
			{
				var result = new SerializedRoomItem
				{
					PlayerItemID = x.PlayerItemID,
					Position = x.transform.position,
					Rotation = x.transform.rotation.eulerAngles,
					Scale = x.transform.localScale,
					TokenID = x.LocalID
				};

				// RefreshExternalObjects runs before SavedData is read, so the extended data
				// reflects that refresh.
				x.RefreshExternalObjects();

				// ExtendedKeys and ExtendedValues stay null when SavedData is null or empty;
				// otherwise they are filled as parallel arrays, where index i of one pairs with
				// index i of the other.
				if (x.SavedData != null)
				{
					if (x.SavedData.Count > 0)
					{
						result.ExtendedKeys = x.SavedData.Keys.ToArray();
						result.ExtendedValues = x.SavedData.Values.ToArray();
					}
				}

				return result;
			})
			.ToArray();
	}

	public void AddMissing(RoomFloorBaseInternal floor)
	{
		var lights = new List<SerializedRoomLight>();

		if (Lights != null)
			if (Lights.Length > 0)
				lights.AddRange(Lights);

		// IDs the floor has but the snapshot lacks get default entries, so a save from an older
		// layout still covers every current light.
		foreach (var light in floor.Lights)
			if (lights.All(x => x.ID != light.ID))
				lights.Add(new SerializedRoomLight { ID = light.ID, Color = light.DefaultColor, Intensity = Mathf.InverseLerp(light.MinIntensity, light.MaxIntensity, light.DefaultIntensity) });
				
		// Saved lights whose ID no longer exists on the floor are removed; e.g. saved {A, B}
		// against floor {B, C} ends as {B, C}.
		lights.RemoveAll(x => floor.Lights.All(y => y.ID != x.ID));

		var materials = new List<SerializedRoomMaterial>();

		if (Materials != null)
			if (Materials.Length > 0)
				materials.AddRange(Materials);

		foreach (var material in floor.Materials)
			if (materials.All(x => x.ID != material.ID))
				materials.Add(new SerializedRoomMaterial { ID = material.ID, MaterialIndex = 0, PlayerItemID = 0, ResourcePath = "" });
				
		materials.RemoveAll(x => floor.Materials.All(y => y.ID != x.ID));

		var settings = new List<SerializedRoomSetting>();

		if (Settings != null)
			if (Settings.Length > 0)
				settings.AddRange(Settings);

		foreach (var setting in floor.Settings)
			if (settings.All(x => x.ID != setting.ID))
				settings.Add(new SerializedRoomSetting { ID = setting.ID, State = setting.DefaultState });
				
		settings.RemoveAll(x => floor.Settings.All(y => y.ID != x.ID));

		Lights = lights.ToArray();
		Materials = materials.ToArray();
		Settings = settings.ToArray();
	}
}

[Serializable]
public class SerializedRoomSetting
{
	public string ID;

	public bool State;
}

[Serializable]
public class SerializedRoomLight
{
	public string ID;

	public float Intensity;

	public Color Color;
}

[Serializable]
public class SerializedRoomMaterial
{
	public int PlayerItemID;

	public string ResourcePath;

	public int MaterialIndex;

	public string ID;
}

[Serializable]
public class SerializedRoomItem
{
	public string TokenID;
	public int PlayerItemID;

	public Vector3 Position;
	public Vector3 Rotation;
	public Vector3 Scale;

	public string[] ExtendedKeys;
	public string[] ExtendedValues;
}

[Serializable]
public class SerializedRoomItemTemplate
{
	public int PlayerItemID;
	public string PrefabPath;
	public string Name;
	public int ItemID;
		
}
