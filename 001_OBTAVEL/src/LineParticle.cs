using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A line drawn through m_Points every frame in the colours of m_ColorLine. GetSirop appends points
/// to pointVector3 and hands that list over as m_Points; Ekler moves the two points of its cut line.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class LineParticle : MonoBehaviour
{
    public List<Vector3> m_Points = new List<Vector3> { Vector3.zero, Vector3.zero };

    public List<Vector3> pointVector3 = new List<Vector3>();

    public Gradient m_ColorLine = new Gradient();

    LineRenderer line;

    void Awake()
    {
        line = GetComponent<LineRenderer>();
    }

    void Update()
    {
        line.positionCount = m_Points.Count;
        for (int i = 0; i < m_Points.Count; i++)
            line.SetPosition(i, m_Points[i]);
        line.startColor = m_ColorLine.Evaluate(0f);
        line.endColor = m_ColorLine.Evaluate(1f);
    }
}
