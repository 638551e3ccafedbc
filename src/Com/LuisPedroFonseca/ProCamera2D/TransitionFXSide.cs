namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Four transition sides, Left, Right, Up and Down; Left default.
	/// </summary>
	public enum TransitionFXSide
	{
		Left,
		Right,
		Up,
		Down
	}
}
