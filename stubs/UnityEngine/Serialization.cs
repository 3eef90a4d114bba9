// Stand-in for Unity's serialization rules: which fields a script serializes, the defaults it
// gives them when a component is added (null arrays and lists empty, strings "", [Serializable]
// class fields instances), and the copy Instantiate makes, with references inside the copied
// hierarchy remapped to their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Serialization
	{
		/// <summary>
		/// Unity's serializer stops at a depth of 10, while this stub stops filling and remapping
		/// past 7.
		/// </summary>
		const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type type)
		{
			if (sFields.TryGetValue(type, out FieldInfo[] found)) { return found; }
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) { continue; }
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) { continue; }
					if (IsSerializable(f.FieldType)) { list.Add(f); }
				}
			}
			return sFields[type] = list.ToArray();
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray) { return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType()); }
			// Nested containers pass here (a List of Lists, a List of arrays, an array of Lists)
			// because only the element type is checked again. Unity serializes none of them.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { return IsSerializable(t.GetGenericArguments()[0]); }
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) { return true; }
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) { return false; }
			return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static bool IsPlainClass(Type t) { return t.IsClass && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t) && !t.IsGenericType; }

		internal static void FillDefaults(object o) { if (o is MonoBehaviour) { Fill(o, 0); } }

		static void Fill(object o, int depth)
		{
			if (depth > MaxDepth) { return; }
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				object v = f.GetValue(o);
				Type t = f.FieldType;
				if (v == null) { v = NewDefault(t, depth); if (v != null) { f.SetValue(o, v); } }
				else if (IsPlainClass(t)) { Fill(v, depth + 1); }
				if (v is IList list && (t.IsArray ? t.GetElementType() : t.GetGenericArguments().FirstOrDefault()) is Type e && IsPlainClass(e))
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] == null) { list[i] = NewDefault(e, depth); } else { Fill(list[i], depth + 1); }
					}
				}
			}
		}

		static object NewDefault(Type t, int depth)
		{
			if (t == typeof(string)) { return ""; }
			if (t.IsArray) { return Array.CreateInstance(t.GetElementType(), 0); }
			if (t.IsGenericType) { return Activator.CreateInstance(t); }
			if (IsPlainClass(t) && depth < MaxDepth && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object o = Activator.CreateInstance(t);
				Fill(o, depth + 1);
				return o;
			}
			return null;
		}

		internal static Component CloneScript(Component source)
		{
			var copy = (Component)Activator.CreateInstance(source.GetType(), true);
			CopyFields(source, copy);
			return copy;
		}

		static void CopyFields(object source, object target)
		{
			foreach (FieldInfo f in Fields(source.GetType())) { f.SetValue(target, DeepCopy(f.GetValue(source))); }
		}

		static object DeepCopy(object v)
		{
			if (v == null || v is Object || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) { return v; }
			Type t = v.GetType();
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { copy.SetValue(DeepCopy(a.GetValue(i)), i); }
				return copy;
			}
			if (v is IList l && t.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object e in l) { copy.Add(DeepCopy(e)); }
				return copy;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") { return v; }
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) { return v; }
			object c = Activator.CreateInstance(t, true);
			CopyFields(v, c);
			return c;
		}

		/// <summary>Points references to objects of the cloned hierarchy at their clones.</summary>
		internal static void Remap(object o, Dictionary<object, object> map, int depth)
		{
			if (depth > MaxDepth) { return; }
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				object v = f.GetValue(o);
				if (v == null) { continue; }
				if (v is Object && map.TryGetValue(v, out object clone)) { f.SetValue(o, clone); }
				else if (v is IList list)
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] is Object && map.TryGetValue(list[i], out object c)) { list[i] = c; }
						else if (list[i] != null && IsPlainClass(list[i].GetType())) { Remap(list[i], map, depth + 1); }
					}
				}
				else if (IsPlainClass(v.GetType())) { Remap(v, map, depth + 1); }
			}
		}

		internal static Object CloneAsset(Object original)
		{
			var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			copy.mId = Object.NextId();
			return copy;
		}
	}
}
