/*
 * Lifecycle contract named Init, Update and Shutdown; none of them takes arguments or returns a
 * value.
 */
namespace Gravity.IxvoVia
{
    public interface IServer
    {
        void Init();
        void Update();
        void Shutdown();
    }
}
