// Present only so that the game's `using Core.ComponentsRefinery;` compiles: src uses nothing from this namespace.
namespace Core.ComponentsRefinery
{
    public static class ComponentsRefineryNamespace
    {
    }
}
