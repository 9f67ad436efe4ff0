/*
 * Runs one frame of two play-mode components: a speedometer that writes a rigidbody's speed to a
 * Text, and a pose copier that sets each child bone of its object from the same-named child of an
 * original.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("PlayMode")]
public class VehicleAndPoseTests
{
	// The speedometer shows the rigidbody's speed in km/h or mph.
	[Fact]
	public void SpeedometerShowsKilometresOrMiles()
	{
		PlayMode.Reset();
		var texts = new Text[2];
		for (int i = 0; i < 2; i++)
		{
			var car = new GameObject("Car " + i);
			var body = car.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.velocity = new Vector3(10, 0, 0);
			var meter = car.AddComponent<SpeedometerBaseInternal>();
			meter.Rigidbody = body;
			meter.Meter = texts[i] = new GameObject("Meter").AddComponent<Text>();
			// 10 m/s is 36.0 km/h (×3.6) or about 22.37 mph, shown with one decimal as 22.4; only
			// the imperial meter gets the mph suffix.
			meter.UseImperialUnits = i == 1;
			if (i == 1) meter.MeterSuffix = "mph";
		}
		PlayMode.Run(1);
		Assert.Equal("36.0km/h", texts[0].text);
		Assert.Equal("22.4mph", texts[1].text);
	}

	// A mirrored pose copies each bone's local transform by name from the original.
	[Fact]
	public void MorphToMatchCopiesBonesByName()
	{
		PlayMode.Reset();
		var original = new GameObject("Original").transform;
		var copy = new GameObject("Copy").transform;
		foreach (var name in new[] { "Arm", "Leg" })
		{
			var bone = new GameObject(name).transform;
			bone.SetParent(original);
			// Both names have three letters, so each bone sits at (3, 1, 0) and each copy must end
			// there too.
			bone.localPosition = new Vector3(name.Length, 1, 0);
			bone.localRotation = Quaternion.Euler(0, 45, 0);
			new GameObject(name).transform.SetParent(copy);
		}
		copy.gameObject.AddComponent<MorphToMatchBaseInternal>().Original = original;
		PlayMode.Run(1);
		Assert.Equal(new Vector3(3, 1, 0), copy.Find("Arm").localPosition);
		Assert.Equal(new Vector3(3, 1, 0), copy.Find("Leg").localPosition);
		Assert.Equal(45f, copy.Find("Leg").localEulerAngles.y, 2);
	}
}
