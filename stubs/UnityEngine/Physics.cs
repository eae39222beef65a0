// Stand-in for the Unity engine: 2D raycasts against box colliders; there are no 3D colliders.
namespace UnityEngine
{
	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		// Takes the sprite's size, as Unity does when the collider is added to a sprite object.
		internal override void OnAdded()
		{
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr == null || sr.sprite == null) return;
			Sprite s = sr.sprite;
			size = new Vector2(s.rect.width / s.pixelsPerUnit, s.rect.height / s.pixelsPerUnit);
			offset = new Vector2((0.5f - s.pivot.x) * size.x, (0.5f - s.pivot.y) * size.y);
		}

		internal bool Contains(Vector2 p)
		{
			Vector3 pos = transform.position, scale = transform.lossyScale;
			float cx = pos.x + offset.x * scale.x, cy = pos.y + offset.y * scale.y;
			return Mathf.Abs(p.x - cx) <= Mathf.Abs(size.x * scale.x) / 2 && Mathf.Abs(p.y - cy) <= Mathf.Abs(size.y * scale.y) / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		// The active collider whose rectangle holds the point, nearest (smallest z) at or beyond minDepth.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5, float minDepth = float.NegativeInfinity)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float best = float.PositiveInfinity;
			foreach (GameObject go in Player.objects)
			{
				if (!go.activeInHierarchy) continue;
				BoxCollider2D box = go.GetComponent<BoxCollider2D>();
				if (box == null || !box.enabled) continue;
				float z = go.transform.position.z;
				if (z < minDepth || z > best || !box.Contains(origin)) continue;
				best = z;
				hit.collider = box;
			}
			return hit;
		}
	}

	public class Collider : Component { }

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}
	}
}
