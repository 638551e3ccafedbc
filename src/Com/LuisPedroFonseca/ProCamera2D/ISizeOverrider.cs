namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Contract that returns a replacement size and exposes a settable SOOrder.
	/// </summary>
	public interface ISizeOverrider
	{
		float OverrideSize(float deltaTime, float originalSize);
		
		int SOOrder { get; set; }
	}
}
