// Stand-in for the TyphonCore library: only there so `using TyphonCore;` compiles, nothing of it is used.
namespace TyphonCore
{
    public static class TyphonCoreLibrary
    {
    }
}
