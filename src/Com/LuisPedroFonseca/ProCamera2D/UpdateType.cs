namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Three update choices, LateUpdate, FixedUpdate and ManualUpdate; LateUpdate default.
	/// </summary>
	public enum UpdateType
	{
		LateUpdate,
		FixedUpdate,
		ManualUpdate
	}
}
