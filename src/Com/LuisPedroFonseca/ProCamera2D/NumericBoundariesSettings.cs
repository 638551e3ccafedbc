using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// One master enable flag plus four edges, each pairing its own enable flag with a float
	/// boundary; a default value has every flag false and every boundary 0.
	/// </summary>
	public struct NumericBoundariesSettings
	{		
		public bool UseNumericBoundaries;
		
		public bool UseTopBoundary;
		public float TopBoundary;
		
		public bool UseBottomBoundary;
		public float BottomBoundary;
		
		public bool UseLeftBoundary;
		public float LeftBoundary;
		
		public bool UseRightBoundary;
		public float RightBoundary;
	}
}
