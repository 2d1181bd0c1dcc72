// Stand-in for the Unity engine: what its serializer does to scripts' fields, for Instantiate and loading.
//
// Serialized fields: public or [SerializeField], instance, not readonly, not [NonSerialized], of a type
// Unity serializes (primitives, enums, strings, UnityEngine.Object references, engine structs,
// [Serializable] classes and structs, arrays and List<T> of those). Engine components keep their state in
// fields of their own, all of which count (unless [NonSerialized]).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		private const int MAX_DEPTH = 7;   // Unity's limit for nested serializable classes
		private static readonly Dictionary<Type, FieldInfo[]> fieldsCache = new Dictionary<Type, FieldInfo[]>();
		private static readonly Dictionary<Type, bool> serializableClasses = new Dictionary<Type, bool>();
		private static readonly Assembly engine = typeof(Object).Assembly;

		#region Which fields and types

		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (fieldsCache.TryGetValue(type, out result)) {
				return result;
			}
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool declared = t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					if (declared && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType)) {
						fields.Add(f);
					}
				}
			}
			result = fields.ToArray();
			fieldsCache[type] = result;
			return result;
		}

		private static bool IsSerializable(Type t)
		{
			// IsPrimitive also counts IntPtr and UIntPtr, which Unity does not serialize.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) {
				return true;
			}
			Type element = ElementType(t);
			if (element != null) {
				return ElementType(element) == null && IsSerializable(element);
			}
			return IsSerializableClass(t) || (t.IsValueType && t.Assembly == engine);
		}

		// A [Serializable] class or struct of the game or the engine (not a System type, not a delegate).
		private static bool IsSerializableClass(Type t)
		{
			bool result;
			if (!serializableClasses.TryGetValue(t, out result)) {
				result = IsSerializableClassUncached(t);
				serializableClasses[t] = result;
			}
			return result;
		}

		private static bool IsSerializableClassUncached(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsInterface
				&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
		}

		// The element type of an array or List<T>, else null.
		private static Type ElementType(Type t)
		{
			if (t.IsArray) {
				return t.GetArrayRank() == 1 ? t.GetElementType() : typeof(void);
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				return t.GetGenericArguments()[0];
			}
			return null;
		}

		private static object New(Type t)
		{
			if (t.IsValueType) {
				return Activator.CreateInstance(t);
			}
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		#endregion

		#region Fill: what loading gives serialized fields left null

		internal static void Fill(object target)
		{
			if (!(target is Transform)) {
				FillFields(target, 0);
			}
		}

		private static void FillFields(object target, int depth)
		{
			foreach (FieldInfo f in Fields(target.GetType())) {
				if (NeedsFill(f.FieldType)) {
					object value = f.GetValue(target);
					object filled = FillValue(value, f.FieldType, depth);
					if (!ReferenceEquals(value, filled) || f.FieldType.IsValueType) {
						f.SetValue(target, filled);
					}
				}
			}
		}

		private static bool NeedsFill(Type type)
		{
			return type == typeof(string) || ElementType(type) != null || IsSerializableClass(type);
		}

		private static object FillValue(object value, Type type, int depth)
		{
			if (value == null) {
				if (type == typeof(string)) {
					return "";
				}
				if (type.IsArray) {
					return Array.CreateInstance(type.GetElementType(), 0);
				}
				if (ElementType(type) != null) {
					return Activator.CreateInstance(type);
				}
				if (!IsSerializableClass(type) || depth >= MAX_DEPTH) {
					return null;
				}
				value = New(type);
			}
			Type element = ElementType(type);
			if (element != null) {
				if (IsSerializableClass(element)) {
					IList list = (IList)value;
					for (int i = 0; i < list.Count; i++) {
						list[i] = FillValue(list[i], element, depth + 1);
					}
				}
			}
			else if (IsSerializableClass(value.GetType()) && depth < MAX_DEPTH) {
				FillFields(value, depth + 1);   // a struct is filled in its box, which the caller stores back
			}
			return value;
		}

		#endregion

		#region Clone: Instantiate

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) {
				Object copy = original.CloneAsset();
				if (copy == null) {
					copy = (Object)Activator.CreateInstance(original.GetType(), true);
					CopyFields(original, copy, null, 0);
				}
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			Transform source = go.transform;
			GameObject clone = CloneTree(go, null, map, pairs);
			clone.name = go.name + "(Clone)";
			clone.transform.position = position ?? source.position;
			clone.transform.rotation = rotation ?? source.rotation;
			foreach (KeyValuePair<Component, Component> pair in pairs) {
				CopyFields(pair.Key, pair.Value, map, 0);
			}
			Runtime.TreeCreated(clone.transform.Tree());
			return (Object)map[original];
		}

		// New GameObjects and components like the originals, without lifecycle; fields are copied afterwards.
		private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(original.name);
			go.tag = original.tag;
			go.layer = original.layer;
			go.m_Active = original.m_Active;
			Transform t = original.transform;
			go.transform.SetRaw(parent, t.localPosition, t.localRotation, t.localScale);
			map[original] = go;
			map[t] = go.transform;
			foreach (Component c in original.components) {
				if (c is Transform) {
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				if (c is Behaviour b) {
					((Behaviour)copy).m_Enabled = b.m_Enabled;
				}
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in t) {
				CloneTree(child.gameObject, go.transform, map, pairs);
			}
			return go;
		}

		private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Fields(source.GetType())) {
				f.SetValue(target, CloneValue(f.GetValue(source), map, depth));
			}
		}

		// Objects: the clone if inside the copied tree, else the same; arrays and lists: new ones;
		// [Serializable] classes and structs: deep copies.
		private static object CloneValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null) {
				return null;
			}
			if (value is Object) {
				object mapped;
				return map != null && map.TryGetValue(value, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			if (type.IsArray) {
				Array array = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
				}
				return copy;
			}
			if (ElementType(type) != null) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) {
					copy.Add(CloneValue(item, map, depth));
				}
				return copy;
			}
			// Unity serializes a [Serializable] class by the field's declared type, so a derived
			// instance loses its extra fields and becomes the base type; here the copy keeps the
			// value's own runtime type and all of its fields, as FillFields does when filling.
			if (IsSerializableClass(type)) {
				if (depth >= MAX_DEPTH) {
					return null;
				}
				object copy = New(type);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}

		#endregion
	}
}
