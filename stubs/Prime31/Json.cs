// Stand-in for Prime31's shared JSON helpers (Prime31.Json, Utils, P31Error): the parsing is MiniJSON's;
// decodeObject fills a class's public fields and settable properties from the decoded data, recursively.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace P31RestKit
{
}

namespace Prime31
{
	public static class Json
	{
		public static object jsonDecode(string json)
		{
			return MiniJSON.Json.Deserialize(json);
		}

		public static T decodeObject<T>(object json, string rootElement = null) where T : new()
		{
			object value = json is string ? jsonDecode((string)json) : json;
			if (rootElement != null)
			{
				Dictionary<string, object> root = value as Dictionary<string, object>;
				value = root != null && root.ContainsKey(rootElement) ? root[rootElement] : null;
			}
			return value == null ? default(T) : (T)ToType(value, typeof(T));
		}

		static object ToType(object value, Type type)
		{
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(string)) return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
			if (type.IsEnum) return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, Convert.ToInt64(value));
			if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			if (type.IsInstanceOfType(value)) return value;

			IList list = value as IList;
			if (list != null && type.IsArray)
			{
				Array array = Array.CreateInstance(type.GetElementType(), list.Count);
				for (int i = 0; i < list.Count; i++) array.SetValue(ToType(list[i], type.GetElementType()), i);
				return array;
			}
			if (list != null)
			{
				IList items = (IList)Activator.CreateInstance(type);
				foreach (object item in list) items.Add(ToType(item, type.GetGenericArguments()[0]));
				return items;
			}

			Dictionary<string, object> dict = value as Dictionary<string, object>;
			if (dict == null) throw new InvalidCastException("Cannot decode " + value.GetType().Name + " into " + type.Name);
			if (typeof(IDictionary).IsAssignableFrom(type))
			{
				IDictionary entries = (IDictionary)Activator.CreateInstance(type);
				foreach (KeyValuePair<string, object> kv in dict) entries[kv.Key] = ToType(kv.Value, type.GetGenericArguments()[1]);
				return entries;
			}
			object obj = Activator.CreateInstance(type);
			foreach (KeyValuePair<string, object> kv in dict)
			{
				FieldInfo field = type.GetField(kv.Key, BindingFlags.Public | BindingFlags.Instance);
				PropertyInfo property = type.GetProperty(kv.Key, BindingFlags.Public | BindingFlags.Instance);
				if (field != null && !field.IsInitOnly) field.SetValue(obj, ToType(kv.Value, field.FieldType));
				else if (property != null && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
					property.SetValue(obj, ToType(kv.Value, property.PropertyType), null);
			}
			return obj;
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(MiniJSON.Json.Serialize(obj));
		}
	}

	public class P31Error
	{
		public string message;

		public P31Error(string message) { this.message = message; }
	}
}
