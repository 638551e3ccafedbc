/// <summary>
/// Two choices, Add and Remove, outside any namespace; Add is default.
/// </summary>
public enum PC2DAddOrRemoveCameraTarget
{
	Add,
	Remove
}
