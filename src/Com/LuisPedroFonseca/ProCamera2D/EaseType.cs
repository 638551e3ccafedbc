namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Four ease choices, with EaseInOut as the zero default.
	/// </summary>
	public enum EaseType
	{
		EaseInOut,
		EaseOut,
		EaseIn,
		Linear
	}
}
