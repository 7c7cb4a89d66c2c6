/// <summary>
/// The metadata that a map node keeps, as JSON.
/// </summary>
public interface INodeMetadata
{
    string GetJson();
}
