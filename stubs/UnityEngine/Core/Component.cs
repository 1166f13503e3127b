// Stands in for Unity's UnityEngine.Component: a part of a GameObject.
using System;

namespace UnityEngine
{
	/// <summary>A part attached to a GameObject.</summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;

		/// <summary>The GameObject this component is attached to.</summary>
		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		/// <summary>The Transform of the GameObject.</summary>
		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		/// <summary>The GameObject's name.</summary>
		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set
			{
				if (m_GameObject != null)
				{
					m_GameObject.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		/// <summary>The GameObject's tag.</summary>
		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		/// <summary>True when the GameObject has the tag.</summary>
		public bool CompareTag(string tag)
		{
			return m_GameObject.CompareTag(tag);
		}

		/// <summary>A component of the type on this GameObject, or null.</summary>
		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		/// <summary>A component of the type on this GameObject, or null.</summary>
		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		/// <summary>All components of the type on this GameObject.</summary>
		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		/// <summary>A component of the type on this GameObject or its children.</summary>
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentInChildren<T>(includeInactive);
		}

		/// <summary>All components of the type on this GameObject and its children.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		/// <summary>A component of the type on this GameObject or its parents.</summary>
		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}
	}
}
