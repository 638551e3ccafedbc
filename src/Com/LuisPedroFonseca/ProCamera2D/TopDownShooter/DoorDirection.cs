namespace Com.LuisPedroFonseca.ProCamera2D.TopDownShooter
{
	/// <summary>
	/// Four door directions, Left, Right, Up and Down; Left default.
	/// </summary>
	public enum DoorDirection
	{
		Left,
		Right,
		Up,
		Down
	}
}
