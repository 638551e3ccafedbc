namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Two rail modes, Disable and Enable, with Disable as default.
	/// </summary>
	public enum TriggerRailsMode
	{
		Disable,
		Enable
	}
}
