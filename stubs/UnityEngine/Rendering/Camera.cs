// Stands in for Unity's UnityEngine.Camera: a pinhole (or orthographic) projection onto Screen's size; draws nothing.
namespace UnityEngine
{
	/// <summary>A camera.</summary>
	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera, else the first enabled camera; when the scene has none, one is made (the scene would have held it).</summary>
		public static Camera main
		{
			get
			{
				Camera[] all = FindObjectsOfType<Camera>();
				foreach (Camera c in all)
				{
					if (c.enabled && c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				foreach (Camera c in all)
				{
					if (c.enabled)
					{
						return c;
					}
				}
				GameObject go = new GameObject("Main Camera");
				go.tag = "MainCamera";
				return go.AddComponent<Camera>();
			}
		}

		/// <summary>Whether the projection is orthographic.</summary>
		public bool orthographic { get; set; }

		/// <summary>Half the view height in world units (orthographic).</summary>
		public float orthographicSize { get; set; } = 5f;

		/// <summary>Vertical field of view in degrees (perspective).</summary>
		public float fieldOfView { get; set; } = 60f;

		/// <summary>Render target (null: the screen).</summary>
		public RenderTexture targetTexture { get; set; }

		/// <summary>Width of the target in pixels.</summary>
		public int pixelWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		/// <summary>Height of the target in pixels.</summary>
		public int pixelHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		/// <summary>Width over height.</summary>
		public float aspect
		{
			get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
		}

		/// <summary>A world point in pixels (z: distance along the view).</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = orthographic ? orthographicSize : (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
			if (h == 0f)
			{
				return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, v.z);
			}
			return new Vector3((v.x / (h * aspect) + 1f) * 0.5f * pixelWidth, (v.y / h + 1f) * 0.5f * pixelHeight, v.z);
		}

		/// <summary>A pixel position (z: distance along the view) in the world.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 d = ViewDirection(position);
			Vector3 local = orthographic ? new Vector3(d.x, d.y, position.z) : d * position.z;
			return transform.position + transform.rotation * local;
		}

		/// <summary>The ray from the camera through a pixel.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 d = ViewDirection(position);
			if (orthographic)
			{
				return new Ray(transform.position + transform.rotation * new Vector3(d.x, d.y, 0f), transform.forward);
			}
			return new Ray(transform.position, transform.rotation * d);
		}

		// Orthographic: the view-plane offset; perspective: the view direction with z = 1.
		private Vector3 ViewDirection(Vector3 position)
		{
			float nx = position.x / pixelWidth * 2f - 1f;
			float ny = position.y / pixelHeight * 2f - 1f;
			float h = orthographic ? orthographicSize : (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(nx * h * aspect, ny * h, 1f);
		}
	}
}
