// Stands in for Unity's UnityEngine.Object: identity, destroyed == null, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of every engine object; a destroyed object compares equal to null.</summary>
	public class Object
	{
		static int s_NextId = 1;

		internal bool m_Destroyed;
		string m_Name = "";
		int m_InstanceId = s_NextId++;

		/// <summary>The object's name.</summary>
		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		/// <summary>A number unique to this object.</summary>
		public int GetInstanceID()
		{
			return m_InstanceId;
		}

		/// <summary>Equality as Unity has it: destroyed objects equal null.</summary>
		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		/// <summary>The instance id.</summary>
		public override int GetHashCode()
		{
			return m_InstanceId;
		}

		/// <summary>The name and type.</summary>
		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		/// <summary>Equal when the same object, or both null/destroyed.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a);
			bool bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		/// <summary>Not equal.</summary>
		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>True while the object exists.</summary>
		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		/// <summary>Destroys the object at the end of the frame (or after t seconds).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			Host.QueueDestroy(obj, t);
		}

		/// <summary>Old name of Destroy.</summary>
		public static void DestroyObject(Object obj, float t = 0f)
		{
			Host.QueueDestroy(obj, t);
		}

		/// <summary>Destroys the object now.</summary>
		public static void DestroyImmediate(Object obj)
		{
			Host.DestroyNow(obj);
		}

		/// <summary>Keeps the object's root across scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = AsGameObject(target);
			if (go != null)
			{
				go.transform.root.gameObject.m_DontDestroy = true;
			}
		}

		internal static GameObject AsGameObject(Object o)
		{
			Component c = o as Component;
			return c != null ? c.gameObject : o as GameObject;
		}

		/// <summary>Clones the object (a GameObject with its children and components).</summary>
		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, true, null, null);
		}

		/// <summary>Clones the object under parent.</summary>
		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent, false, null, null);
		}

		/// <summary>Clones the object under parent, keeping its world pose when instantiateInWorldSpace.</summary>
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
		}

		/// <summary>Clones the object at a world position and rotation.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, true, position, rotation);
		}

		/// <summary>Clones the object under parent at a world position and rotation.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Cloner.Clone(original, parent, true, position, rotation);
		}

		/// <summary>Clones the object.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		/// <summary>Clones the object under parent.</summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		/// <summary>Clones the object under parent.</summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		/// <summary>Clones the object at a world position and rotation.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		/// <summary>Clones the object under parent at a world position and rotation.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		/// <summary>The first active scene component of the type, or null.</summary>
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>The first active scene component of the type, or null.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>All active scene components of the type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in Host.s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy || go.InAsset)
				{
					continue;
				}
				foreach (Component c in go.m_Components)
				{
					if (GameObject.Matches(c, type))
					{
						list.Add(c);
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>All active scene components of the type.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}

		internal Object CloneShallow()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceId = s_NextId++;
			return copy;
		}
	}
}
