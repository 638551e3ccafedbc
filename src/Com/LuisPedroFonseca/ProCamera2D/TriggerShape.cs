namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Two trigger shapes, CIRCLE and RECTANGLE; CIRCLE is default.
	/// </summary>
	public enum TriggerShape
	{
		CIRCLE,
		RECTANGLE
	}
}
