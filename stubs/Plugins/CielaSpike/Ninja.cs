// Stand-in for CielaSpike's Thread Ninja: only there so `using CielaSpike;` compiles, nothing of it is used.
namespace CielaSpike
{
    public static class Ninja
    {
    }
}
