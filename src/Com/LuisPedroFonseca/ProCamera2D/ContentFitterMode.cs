namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Three fitter modes; AspectRatio is the default as the first member.
	/// </summary>
	public enum ContentFitterMode
	{
		AspectRatio,
		FixedWidth,
		FixedHeight
	}
}
