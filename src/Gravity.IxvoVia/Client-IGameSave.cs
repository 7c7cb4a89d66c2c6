/*
 * Save contract with a version string, Load, Setup, and an Update that takes the previous save and
 * returns a bool.
 */
namespace Gravity.IxvoVia
{
    public interface IGameSave
    {
        string VersionString { get; }

        void Load();
        bool Update(IGameSave last);
        void Setup();
    }
}
