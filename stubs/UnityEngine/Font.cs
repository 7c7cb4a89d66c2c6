// Stand-in for Unity's Font asset (a text's font; no glyphs here).
namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}
