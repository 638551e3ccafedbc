namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Contract with a per-frame PreMove call and a settable PrMOrder.
	/// </summary>
	public interface IPreMover
	{
		void PreMove(float deltaTime);
		
		int PrMOrder { get; set; }
	}
}
