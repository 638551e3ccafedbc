namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Contract with a per-frame PostMove call and a settable PMOrder.
	/// </summary>
	public interface IPostMover
	{
		void PostMove(float deltaTime);
		
		int PMOrder { get; set; }
	}
}
