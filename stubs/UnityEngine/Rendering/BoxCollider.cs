// Stands in for Unity's UnityEngine.BoxCollider: an axis-aligned box (rotation ignored) scaled by lossyScale.
namespace UnityEngine
{
	/// <summary>A box shape.</summary>
	public class BoxCollider : Collider
	{
		/// <summary>Centre in local space.</summary>
		public Vector3 center { get; set; }

		/// <summary>Size in local space.</summary>
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>Whether the ray hits the box within maxDistance (slab test).</summary>
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 k = transform.lossyScale;
			Vector3 p = transform.position;
			float[] s = { Mathf.Abs(size.x * k.x) * 0.5f, Mathf.Abs(size.y * k.y) * 0.5f, Mathf.Abs(size.z * k.z) * 0.5f };
			float[] c = { p.x + center.x * k.x, p.y + center.y * k.y, p.z + center.z * k.z };
			float[] ro = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] rd = { ray.direction.x, ray.direction.y, ray.direction.z };
			float near = 0f;
			float far = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				float o = ro[i] - c[i];
				float d = rd[i];
				if (Mathf.Abs(d) < 1e-9f)
				{
					if (Mathf.Abs(o) > s[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (-s[i] - o) / d;
				float t2 = (s[i] - o) / d;
				near = System.Math.Max(near, System.Math.Min(t1, t2));
				far = System.Math.Min(far, System.Math.Max(t1, t2));
				if (near > far)
				{
					return false;
				}
			}
			hitInfo = new RaycastHit { collider = this, distance = near, point = ray.GetPoint(near) };
			return true;
		}
	}
}
