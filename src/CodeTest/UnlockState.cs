namespace GameDataType
{
	/// <summary>
	/// Unlock state of a feature (UnlockTaskItem): locked, unlocked, unlock message shown.
	/// </summary>
	public enum UnlockState
	{
		Lock = 0,
		Unlock = 1,
		PopMSGBox = 2,
	}
}
