using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A room floor checked as the region upload's scene check does it, floor by floor: a named floor with a focus and unique
// light IDs passes; a duplicated light ID and a missing focus are named.
[Collection("PlayMode")]
public class RoomFloorValidationTests
{
	[Fact]
	public void FloorsPassOnlyWithAFocusAndUniqueIds()
	{
		PlayMode.Reset();
		RoomFloorBaseInternal Floor(string name, params string[] lightIds)
		{
			var floor = new GameObject(name).AddComponent<RoomFloorBaseInternal>();
			floor.Name = name;
			floor.Focus = new GameObject("focus").transform;
			floor.Settings = new RoomSettingBaseInternal[0];
			floor.Materials = new RoomMaterialBaseInternal[0];
			floor.Lights = System.Array.ConvertAll(lightIds, id => new RoomLightBaseInternal { ID = id, Name = "Lamp " + id });
			return floor;
		}
		Assert.True(Floor("Ground", "a", "b").Validate(out string reason));
		Assert.False(Floor("Loft", "a", "a").Validate(out reason));
		Assert.Equal("Loft's Lamp a shares a duplicate ID with another Room Light", reason);
		RoomFloorBaseInternal cellar = Floor("Cellar");
		cellar.Focus = null;
		Assert.False(cellar.Validate(out reason));
		Assert.Equal("Cellar has a floor Cellar which does not have a focus.", reason);
	}
}
