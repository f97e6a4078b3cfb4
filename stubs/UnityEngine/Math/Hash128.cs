// Part of the plain stand-in of the Unity engine: Hash128, a 128-bit hash (the tree only passes it on).
namespace UnityEngine
{
    public struct Hash128
    {
    }
}
