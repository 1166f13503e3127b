// Stands in for Unity's UnityEngine.GameObject: a named holder of components with an active flag and a Transform.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>An object in a scene: a Transform and components.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		internal bool m_HasRect;
		/// Set by placeholder code: GetComponent of a missing concrete component adds a blank one.
		internal bool isPlaceholder;
		/// A prefab-like object outside every scene: no messages, not found, not unloaded.
		internal bool isAsset;
		Transform m_Transform;
		string m_Tag = "Untagged";

		/// <summary>Creates an empty GameObject named "New Game Object".</summary>
		public GameObject() : this("New Game Object")
		{
		}

		/// <summary>Creates a GameObject with the name and components.</summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Host.s_Objects.Add(this);
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		/// <summary>The Transform.</summary>
		public Transform transform
		{
			get { return m_Transform; }
		}

		/// <summary>This GameObject.</summary>
		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>The layer index.</summary>
		public int layer { get; set; }

		/// <summary>The tag.</summary>
		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		/// <summary>True when the GameObject has the tag.</summary>
		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		/// <summary>The GameObject's own active flag.</summary>
		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		/// <summary>Active itself and every parent active.</summary>
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		internal bool InAsset
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (t.m_GameObject.isAsset)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>Activates or deactivates; OnEnable/OnDisable (and a first Awake) follow.</summary>
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (!was && now)
			{
				Lifecycle.Activate(this);
			}
			else if (was && !now)
			{
				Lifecycle.Deactivate(this);
			}
		}

		internal RectTransform EnsureRectTransform()
		{
			m_HasRect = true;
			return (RectTransform)m_Transform;
		}

		/// <summary>Adds a component of the type (and the ones it requires).</summary>
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component of the type (and the ones it requires).</summary>
		public Component AddComponent(Type type)
		{
			return AddComponent(type, false);
		}

		internal Component AddComponent(Type type, bool fill)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform))
				{
					return EnsureRectTransform();
				}
				return m_Transform;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!req.m_Type0.IsAbstract && Find(req.m_Type0) == null)
				{
					AddComponent(req.m_Type0, fill);
				}
			}
			Component c = Create(type);
			if (fill)
			{
				Placeholder.Fill(c);
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy && !InAsset)
			{
				Lifecycle.Awaken(mb);
			}
			return c;
		}

		/// Makes the component (constructor run with gameObject already set) without sending messages.
		internal Component Create(Type type)
		{
			Component c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			c.m_GameObject = this;
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try
			{
				ctor.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Host.s_Behaviours.Add(mb);
			}
			return c;
		}

		internal static bool Matches(Component c, Type type)
		{
			if (type == typeof(RectTransform) && c is Transform && !c.m_GameObject.m_HasRect)
			{
				return false;
			}
			return type.IsInstanceOfType(c);
		}

		Component Find(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (Matches(c, type))
				{
					return c;
				}
			}
			return null;
		}

		/// On a placeholder a missing concrete component is added blank, as the scene would have held it.
		Component AddMissing(Type type)
		{
			if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
			{
				return AddComponent(type, true);
			}
			return null;
		}

		/// <summary>The first component of the type, or null.</summary>
		public Component GetComponent(Type type)
		{
			return Find(type) ?? AddMissing(type);
		}

		/// <summary>The first component of the type, or null.</summary>
		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		/// <summary>All components of the type.</summary>
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
			{
				if (Matches(c, typeof(T)))
				{
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		/// <summary>The first component of the type on this GameObject or a child (active ones unless includeInactive).</summary>
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, typeof(T), includeInactive, list, true);
			if (list.Count > 0)
			{
				return list[0];
			}
			return (T)(object)AddMissing(typeof(T));
		}

		/// <summary>All components of the type on this GameObject and its children (active ones unless includeInactive).</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, typeof(T), includeInactive, list, false);
			// A placeholder holds what the scene's list of children would have: two blank ones.
			if (list.Count == 0 && isPlaceholder && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
			{
				for (int i = 0; i < 2; i++)
				{
					GameObject child = new GameObject(typeof(T).Name);
					child.isPlaceholder = true;
					child.m_Transform.SetParent(m_Transform, false);
					list.Add((T)(object)child.GetComponent(typeof(T)));
				}
			}
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, Type type, bool includeInactive, List<T> list, bool first)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.m_Components)
			{
				if (Matches(c, type))
				{
					list.Add((T)(object)c);
					if (first)
					{
						return;
					}
				}
			}
			foreach (Transform child in go.m_Transform.m_Children)
			{
				Collect(child.m_GameObject, type, includeInactive, list, first);
				if (first && list.Count > 0)
				{
					return;
				}
			}
		}

		/// <summary>The first component of the type on this GameObject or a parent (active ones).</summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy)
				{
					continue;
				}
				Component c = t.m_GameObject.Find(typeof(T));
				if (c != null)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}
	}
}
