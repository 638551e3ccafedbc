using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Contract that returns a replacement position and exposes a settable POOrder.
	/// </summary>
	public interface IPositionOverrider
	{
		Vector3 OverridePosition(float deltaTime, Vector3 originalPosition);
		
		int POOrder { get; set; }
	}
}
