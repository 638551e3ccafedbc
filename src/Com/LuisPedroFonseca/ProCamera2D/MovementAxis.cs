namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Three axis planes, XY, XZ and YZ, with XY as default.
	/// </summary>
	public enum MovementAxis
	{
		XY,
		XZ,
		YZ
	}
}
