/*
 * Checks three small helpers without play mode: tuple equality operators, the base64 round trip
 * with its fallback, and polygon triangulation.
 */
using UnityEngine;
using Xunit;

public class UtilityTests
{
	[Fact]
	public void TuplesCompareByValueAndAgainstNull()
	{
		var a = SWTuple.Create(1, "x");
		Assert.True(a == SWTuple.Create(1, "x"));
		Assert.False(a == null);
		Assert.True(a != null);
		Assert.False(new SWWritableTuple<int, int>(1, 2) == null);
	}

	[Fact]
	public void Base64RoundTripsAndKeepsTextThatIsNotBase64()
	{
		Assert.Equal("héllo", SecurityWrapper.DecodeBase64(SecurityWrapper.EncodeBase64("héllo")));
		// Text that is not valid base64 comes back unchanged.
		Assert.Equal("not base64!", SecurityWrapper.DecodeBase64("not base64!"));
	}

	[Fact]
	public void TriangulatorSplitsAConcavePolygon()
	{
		// The points form a 2 by 2 square with a notch down to (1,1) from the top edge. The area
		// is 4 minus the notch's 1, which gives 3.
		var points = new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(1, 1), new Vector2(0, 2) };
		int[] tris = new Triangulator(points).Triangulate();
		// Five vertices give three triangles, so nine indices.
		Assert.Equal(9, tris.Length);
		float area = 0;
		for (int i = 0; i < tris.Length; i += 3)
		{
			Vector2 p = points[tris[i]], q = points[tris[i + 1]], r = points[tris[i + 2]];
			area += Mathf.Abs((q.x - p.x) * (r.y - p.y) - (r.x - p.x) * (q.y - p.y)) / 2f;
		}
		// The triangles' summed absolute areas must equal 3, so they cover the polygon without
		// overlap.
		Assert.Equal(3f, area, 3);
	}
}
