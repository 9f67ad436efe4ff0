using Xunit;

public class ClothingSlotTests
{
	// Slots go to the backend's ids and back; two items clash on a shared slot.
	[Fact]
	public void SlotsRoundTripThroughBackendIdsAndClashOnAShared()
	{
		var shirt = new ClothingSlot { Chest = true, LeftArm = true, RightArm = true };
		var jeans = new ClothingSlot { Pelvis = true, LeftLeg = true, RightLeg = true };
		// Slots join as comma-separated backend ids in a fixed order.
		Assert.Equal("35,40,41", shirt.BackendFormat());
		Assert.Equal(new[] { ValidClothingSlots.Pelvis, ValidClothingSlots.LeftLeg, ValidClothingSlots.RightLeg }, ClothingSlot.ConvertToValidClothingSlots(jeans));
		// Shirt and jeans share no slot.
		Assert.False(shirt.Intersects(jeans));
		Assert.True(ClothingSlot.Intersects(new[] { ValidClothingSlots.LeftArm }, ClothingSlot.ConvertToValidClothingSlots(shirt)));
	}

	// Minimum coverage: nothing worn fails; skeleton 1 needs pants; skeleton 2 needs pants and a shirt.
	[Fact]
	public void MinimumCoverageAsksForPantsAndForFemalesAShirt()
	{
		var pants = new ClothingSlot { Pelvis = true };
		var top = new ClothingSlot { UpperChest = true };
		string reason;
		Assert.False(ClothingSlot.MinimumCoverage(1, new ClothingSlot[0], out reason));
		// An upper chest alone fails, and the reason names the missing pants.
		Assert.False(ClothingSlot.MinimumCoverage(1, new[] { top }, out reason));
		Assert.Equal("You must wear at least a pair of pants.", reason);
		Assert.True(ClothingSlot.MinimumCoverage(1, new[] { pants }, out reason));
		// Pants pass for skeleton 1 but not for skeleton 2, which also needs a shirt.
		Assert.False(ClothingSlot.MinimumCoverage(2, new[] { pants }, out reason));
		Assert.Equal("You must wear at least a shirt.", reason);
		Assert.True(ClothingSlot.MinimumCoverage(2, new[] { pants, top }, out reason));
	}
}
