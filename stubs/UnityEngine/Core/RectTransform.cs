// Stands in for Unity's UnityEngine.RectTransform: the rectangle of a UI object, centred on its position.
namespace UnityEngine
{
	/// <summary>A Transform with a rectangle of sizeDelta centred on it; anchoredPosition is kept as the local x/y.</summary>
	public sealed class RectTransform : Transform
	{
		Vector2 m_SizeDelta = new Vector2(100f, 100f);

		internal RectTransform()
		{
		}

		/// <summary>Size of the rectangle.</summary>
		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		/// <summary>Position of the rectangle's centre (kept as the local x/y).</summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}

		/// <summary>The four corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			float x = m_SizeDelta.x / 2f;
			float y = m_SizeDelta.y / 2f;
			fourCornersArray[0] = TransformPoint(new Vector3(-x, -y, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(-x, y, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(x, y, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(x, -y, 0f));
		}

		internal override void CopyFrom(Transform source)
		{
			base.CopyFrom(source);
			m_SizeDelta = ((RectTransform)source).m_SizeDelta;
		}
	}
}
