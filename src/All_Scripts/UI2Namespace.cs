// Present only so that the game's `using UI2;` compiles: src uses nothing from this namespace.
namespace UI2
{
    public static class UI2Namespace
    {
    }
}
