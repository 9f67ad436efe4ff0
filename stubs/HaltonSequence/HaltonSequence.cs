// Stand-in for the outside library HaltonSequence: only the members the project calls, written from its callers.
using UnityEngine;

// Halton low-discrepancy sequence in 3D (bases 2, 3, 5).
public class HaltonSequence
{
    public Vector3 m_CurrentPos = Vector3.zero;
    int m_Index;

    public void Reset()
    {
        m_Index = 0;
        m_CurrentPos = Vector3.zero;
    }

    public void Increment()
    {
        m_Index++;
        m_CurrentPos = new Vector3(Radical(m_Index, 2), Radical(m_Index, 3), Radical(m_Index, 5));
    }

    static float Radical(int index, int b)
    {
        float result = 0f, f = 1f / b;
        for (int i = index; i > 0; i /= b, f /= b)
            result += f * (i % b);
        return result;
    }
}
