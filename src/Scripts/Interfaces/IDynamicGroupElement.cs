/// <summary>
/// An element spawned into a chunk's dynamic group; killed when the chunk is recycled.
/// </summary>
public interface IDynamicGroupElement
{
    void Kill();
}
