// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredLong (global, as the game uses it without a using): a plain long.
/// <summary>A long that the real toolkit keeps encrypted in memory; here it holds the value as it is.</summary>
public struct ObscuredLong : System.IEquatable<ObscuredLong>
{
    private readonly long value;

    private ObscuredLong(long value)
    {
        this.value = value;
    }

    public static implicit operator ObscuredLong(long value)
    {
        return new ObscuredLong(value);
    }

    public static implicit operator long(ObscuredLong value)
    {
        return value.value;
    }

    public bool Equals(ObscuredLong other)
    {
        return value == other.value;
    }

    public override bool Equals(object obj)
    {
        return obj is ObscuredLong && Equals((ObscuredLong)obj);
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }

    public override string ToString()
    {
        return value.ToString();
    }
}
