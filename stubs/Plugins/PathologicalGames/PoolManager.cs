// Stand-in for PathologicalGames' PoolManager (Pool Manager asset): only there so `using PathologicalGames;` compiles, nothing of it is used.
namespace PathologicalGames
{
    public static class PoolManager
    {
    }
}
