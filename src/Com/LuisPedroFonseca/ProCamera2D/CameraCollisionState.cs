namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Two flags, V and H, for each of four corners, all false by default.
	/// </summary>
	public struct CameraCollisionState
	{
		public bool VTopLeft;
		public bool HTopLeft;

		public bool VTopRight;
		public bool HTopRight;
						
		public bool VBottomLeft;
		public bool HBottomLeft;
			
		public bool VBottomRight;
		public bool HBottomRight;
	}
}
