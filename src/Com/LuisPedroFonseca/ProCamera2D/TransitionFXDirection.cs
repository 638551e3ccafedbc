namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Two transition directions, Horizontal and Vertical; Horizontal default.
	/// </summary>
	public enum TransitionFXDirection
	{
		Horizontal,
		Vertical
	}
}
