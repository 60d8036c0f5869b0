// Stand-in for the DoorBox library: only there so `using DoorBox;` compiles, nothing of it is used.
namespace DoorBox
{
    public static class DoorBoxLibrary
    {
    }
}
