using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Contract that returns an adjusted position delta and exposes a settable PDCOrder.
	/// </summary>
	public interface IPositionDeltaChanger
	{
		Vector3 AdjustDelta(float deltaTime, Vector3 originalDelta);
		
		int PDCOrder { get; set; }
	}
}
