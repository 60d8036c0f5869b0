// Present only so that the game's `using Assets.Scripts.Engine.UI.Simple;` compiles: src uses nothing from this namespace.
namespace Assets.Scripts.Engine.UI.Simple
{
    public static class SimpleUINamespace
    {
    }
}
