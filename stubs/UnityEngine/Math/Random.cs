// Stand-in for Unity's UnityEngine.Random (engine not shipped): the type a game file names in a using alias; nothing draws from it.
namespace UnityEngine
{
    public static class Random
    {
    }
}
