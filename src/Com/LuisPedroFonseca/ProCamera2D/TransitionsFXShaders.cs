namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Six shader choices from Fade to Texture; Fade is default.
	/// </summary>
	public enum TransitionsFXShaders
	{
		Fade,
		Circle,
		Shutters,
		Wipe,
		Blinds,
		Texture
	}
}
