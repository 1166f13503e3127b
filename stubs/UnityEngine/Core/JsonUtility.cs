// Stands in for Unity's UnityEngine.JsonUtility, on Newtonsoft.Json with Unity's rules: public and [SerializeField]
// fields of [Serializable] types, lists and arrays, no properties, no dictionaries; missing (or null) fields keep their defaults.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	/// <summary>JSON to and from objects as Unity's serializer sees them.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None,
			NullValueHandling = NullValueHandling.Ignore,
		};

		/// <summary>The object's serialized fields as JSON.</summary>
		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		/// <summary>The object's serialized fields as JSON, indented when prettyPrint.</summary>
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
		}

		/// <summary>A new T filled from the JSON.</summary>
		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		/// <summary>A new object of the type filled from the JSON.</summary>
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			return JsonConvert.DeserializeObject(json, type, s_Settings);
		}

		/// <summary>Overwrites the object's fields named in the JSON.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
		}

		/// Members are the fields Unity serializes; null strings, lists and nested objects are written empty, as Unity does.
		sealed class UnityFieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<Type> chain = new List<Type>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				{
					chain.Insert(0, t);
				}
				List<MemberInfo> members = new List<MemberInfo>();
				foreach (Type t in chain)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType))
						{
							members.Add(f);
						}
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				Type type = ((FieldInfo)member).FieldType;
				if (type == typeof(string) || type.IsArray || IsList(type) || (type.IsClass && !typeof(Object).IsAssignableFrom(type)))
				{
					property.ValueProvider = new EmptyForNull(property.ValueProvider, type);
				}
				return property;
			}

			static bool IsList(Type type)
			{
				return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
			}

			static bool Supported(Type type)
			{
				if (type.IsPrimitive || type.IsEnum || type == typeof(string))
				{
					return true;
				}
				if (type.IsArray)
				{
					return type.GetArrayRank() == 1 && Supported(type.GetElementType());
				}
				if (IsList(type))
				{
					return Supported(type.GetGenericArguments()[0]);
				}
				if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type))
				{
					return false;
				}
				return (type.Attributes & TypeAttributes.Serializable) != 0 && type.Assembly != typeof(object).Assembly;
			}
		}

		sealed class EmptyForNull : IValueProvider
		{
			readonly IValueProvider m_Inner;
			readonly Type m_Type;

			public EmptyForNull(IValueProvider inner, Type type)
			{
				m_Inner = inner;
				m_Type = type;
			}

			public object GetValue(object target)
			{
				object value = m_Inner.GetValue(target);
				if (value != null)
				{
					return value;
				}
				if (m_Type == typeof(string))
				{
					return "";
				}
				if (m_Type.IsArray)
				{
					return Array.CreateInstance(m_Type.GetElementType(), 0);
				}
				return Activator.CreateInstance(m_Type, true);
			}

			public void SetValue(object target, object value)
			{
				m_Inner.SetValue(target, value);
			}
		}
	}
}
