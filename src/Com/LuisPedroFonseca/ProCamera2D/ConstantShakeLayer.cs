using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Serializable shake layer: Frequency is a Vector2 under a 0.001 to 10 min-max slider, and
	/// horizontal, vertical and depth amplitudes are each limited to 0–100 in the inspector.
	/// </summary>
	[Serializable]
	public struct ConstantShakeLayer
	{		
		[MinMaxSlider(0.001f, 10f)]
		public Vector2 Frequency;
		
		[Range(0f, 100f)]
		public float AmplitudeHorizontal;
		
		[Range(0f, 100f)]
		public float AmplitudeVertical;
		
		[Range(0f, 100f)]
		public float AmplitudeDepth;
	}
}
