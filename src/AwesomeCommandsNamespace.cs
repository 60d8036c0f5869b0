// Present only so that the game's `using AWESOME_COMMANDS;` compiles: src uses nothing from this namespace.
namespace AWESOME_COMMANDS
{
    public static class AwesomeCommandsNamespace
    {
    }
}
