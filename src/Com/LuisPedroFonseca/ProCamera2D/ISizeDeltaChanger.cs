namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Contract that returns an adjusted size delta and exposes a settable SDCOrder.
	/// </summary>
	public interface ISizeDeltaChanger
	{
		float AdjustSize(float deltaTime, float originalDelta);
		
		int SDCOrder { get; set; }
	}
}
