/// <summary>
/// Currency kinds Gold, Diamond and Rmb, numbered implicitly from 0 to 2.
/// </summary>
public enum ConsumeType
{
	Gold,
	Diamond,
	Rmb,
}
