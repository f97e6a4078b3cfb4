/*
 * Carries one slice result: the cut object, the world points where the cut entered and exited, and
 * the resulting child objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteSlicer2DSliceInfo
{
	public GameObject SlicedObject { get; set; }
	public Vector2 SliceEnterWorldPosition { get; set; }
	public Vector2 SliceExitWorldPosition { get; set; }
	List<GameObject> m_ChildObjects = new List<GameObject>();
	public List<GameObject> ChildObjects { get { return m_ChildObjects; } set { m_ChildObjects = value; } }
}
