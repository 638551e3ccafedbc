namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Follow choices for both axes or one axis, BothAxis default.
	/// </summary>
	public enum FollowMode
	{
		BothAxis,
		HorizontalAxis,
		VerticalAxis
	}
}
