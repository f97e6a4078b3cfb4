// Part of the plain stand-in of the Unity engine: Hash128, a 128-bit hash (the tree only passes it on).
namespace UnityEngine
{
    public struct Hash128
    {
        uint m_u32_0, m_u32_1, m_u32_2, m_u32_3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
        {
            m_u32_0 = u32_0; m_u32_1 = u32_1; m_u32_2 = u32_2; m_u32_3 = u32_3;
        }

        public override string ToString() => $"{m_u32_0:x8}{m_u32_1:x8}{m_u32_2:x8}{m_u32_3:x8}";
    }
}
