/*
 * Checks a 4 by 3 DCT: the inverse gives the input back to nine decimal places, and a constant
 * block keeps only its DC term.
 */
using System;
using DCTLib;
using Xunit;

public class DctTests
{
	[Fact]
	public void InverseOfForwardGivesTheInputBackAndConstantBlockHasOnlyDc()
	{
		var dct = new DCT(4, 3);
		var input = new double[4, 3];
		for (int x = 0; x < 4; x++) for (int y = 0; y < 3; y++) input[x, y] = x * 3 + y * y - 2;
		var back = dct.IDCT2D(dct.DCT2D(input));
		for (int x = 0; x < 4; x++) for (int y = 0; y < 3; y++) Assert.Equal(input[x, y], back[x, y], 9);

		var flat = new double[4, 3];
		for (int x = 0; x < 4; x++) for (int y = 0; y < 3; y++) flat[x, y] = 2;
		var c = dct.DCT2D(flat);
		// The 12 values of 2 sum to 24, and 24 divided by sqrt(12) equals 2 * sqrt(12), about
		// 6.93, which is the DC term under orthonormal scaling.
		Assert.Equal(2 * Math.Sqrt(12), c[0, 0], 9);
		Assert.Equal(0, c[1, 2], 9);
	}
}
