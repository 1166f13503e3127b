// Stands in for Unity's UnityEngine.Ray.
namespace UnityEngine
{
	/// <summary>A half-line.</summary>
	public struct Ray
	{
		private Vector3 m_Direction;

		/// <summary>A ray from origin along direction (normalized).</summary>
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			m_Direction = direction.normalized;
		}

		/// <summary>Start.</summary>
		public Vector3 origin { get; set; }

		/// <summary>Unit direction.</summary>
		public Vector3 direction
		{
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}

		/// <summary>The point at a distance along the ray.</summary>
		public Vector3 GetPoint(float distance)
		{
			return origin + m_Direction * distance;
		}
	}
}
