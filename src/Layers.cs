/// <summary>
/// Layer numbers, and a mask with every bit set except the listed layers.
/// </summary>
public static class Layers
{
	public static int ignoreRaycast = 2;
	public static int trees = 14;

	public static int CreateExclusiveMask(int[] layers)
	{
		int mask = ~0;
		foreach (int layer in layers)
			mask &= ~(1 << layer);
		return mask;
	}
}
