// Small working replacement of the Sprite Slicer 2D plugin's SliceAllSprites: every sprite (SpriteRenderer, 2D collider
// and Rigidbody2D) that the cut line crosses from side to side is replaced by two pieces, one on each side of the line.
// A piece is a copy of the sprite (name, tag, layer, parent, components) whose box collider covers its side of the
// sprite's box; the cut splits across the line's main direction. The sliced sprite is deactivated and destroyed.
using UnityEngine;

public static class SpriteSlicer2D
{
	public static void SliceAllSprites(Vector3 worldStartPoint, Vector3 worldEndPoint)
	{
		Vector2 start = worldStartPoint, end = worldEndPoint, line = end - start;
		if (line == Vector2.zero)
			return;
		foreach (SpriteRenderer sprite in Object.FindObjectsOfType<SpriteRenderer>())
		{
			Collider2D collider = sprite.GetComponent<Collider2D>();
			if (collider == null || !collider.enabled || sprite.GetComponent<Rigidbody2D>() == null)
				continue;
			Bounds box = collider.bounds;
			box.extents = new Vector3(box.extents.x, box.extents.y, 1f);
			Vector3 a = start, b = end;
			if (box.Contains(a) || box.Contains(b) || !box.IntersectRay(new Ray(a, b - a), out float enter) || enter > line.magnitude)
				continue;
			box.IntersectRay(new Ray(b, a - b), out float exit);

			// The cut goes through the middle of the line's part inside the box: a mostly horizontal line cuts the box
			// into a lower and an upper piece, otherwise into a left and a right one.
			Vector3 middle = Vector3.Lerp(a + (b - a).normalized * enter, b + (a - b).normalized * exit, 0.5f);
			bool across = Mathf.Abs(line.x) >= Mathf.Abs(line.y);
			Vector3 min = box.min, max = box.max;
			float cut = across ? middle.y : middle.x;
			Piece(sprite.gameObject, min, across ? new Vector3(max.x, cut) : new Vector3(cut, max.y));
			Piece(sprite.gameObject, across ? new Vector3(min.x, cut) : new Vector3(cut, min.y), max);
			sprite.gameObject.SetActive(false);
			Object.Destroy(sprite.gameObject);
		}
	}

	// A copy of the sprite whose only collider is a box from min to max (world).
	static void Piece(GameObject sprite, Vector3 min, Vector3 max)
	{
		GameObject piece = Object.Instantiate(sprite, sprite.transform.position, sprite.transform.rotation, sprite.transform.parent);
		piece.name = sprite.name;
		foreach (Collider2D old in piece.GetComponents<Collider2D>())
			Object.DestroyImmediate(old);
		BoxCollider2D box = piece.AddComponent<BoxCollider2D>();
		Vector3 scale = piece.transform.lossyScale;
		box.size = new Vector2((max.x - min.x) / Mathf.Abs(scale.x), (max.y - min.y) / Mathf.Abs(scale.y));
		box.offset = piece.transform.InverseTransformPoint((min + max) / 2f);
	}
}
