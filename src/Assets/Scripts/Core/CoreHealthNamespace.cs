// Present only so that the game's `using Core.Health;` compiles: src uses nothing from this namespace.
namespace Core.Health
{
    public static class CoreHealthNamespace
    {
    }
}
