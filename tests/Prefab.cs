using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Objects as their prefab or scene would hold them: each public GameObject or Component field the
// code reads gets a child of the field's name, filled the same way down to the given depth.
static class Prefab
{
	public static GameObject Make(string name, params Type[] components) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach(Type t in components) {
			Fill(go.AddComponent(t), 2);
		}
		return go;
	}

	public static GameObject Child(GameObject parent, string name, params Type[] components) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		foreach(Type t in components) {
			Fill(go.AddComponent(t), 2);
		}
		return go;
	}

	public static void Fill(Component c, int depth) {
		Fill(c, depth, new HashSet<Type>());
	}

	// A field whose type is already wired above (the owner, or what the test set) is not made again.
	static void Fill(Component c, int depth, HashSet<Type> wired) {
		wired = new HashSet<Type>(wired) { c.GetType() };
		FieldInfo[] fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		foreach(FieldInfo field in fields) {
			if(field.GetValue(c) is Component && (Component)field.GetValue(c) != null) {
				wired.Add(field.GetValue(c).GetType());
			}
		}
		foreach(FieldInfo field in fields) {
			Type t = field.FieldType;
			if(field.GetValue(c) != null && !(field.GetValue(c) is UnityEngine.Object && (UnityEngine.Object)field.GetValue(c) == null)) {
				continue;
			}
			if(t == typeof(GameObject)) {
				field.SetValue(c, Child(c.gameObject, field.Name));
			} else if(t == typeof(Transform)) {
				field.SetValue(c, Child(c.gameObject, field.Name).transform);
			} else if(t == typeof(Collider)) {
				field.SetValue(c, Child(c.gameObject, field.Name, typeof(BoxCollider)).GetComponent<Collider>());
			} else if(t == typeof(Renderer)) {
				field.SetValue(c, Child(c.gameObject, field.Name, typeof(MeshRenderer)).GetComponent<Renderer>());
			} else if(typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && depth > 0 && !wired.Any(w => t.IsAssignableFrom(w))) {
				GameObject part = Child(c.gameObject, field.Name);
				Component added = part.AddComponent(t);
				Fill(added, depth - 1, wired);
				field.SetValue(c, added);
			} else if(t.IsArray && t.GetElementType() != typeof(string)) {
				field.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
			} else if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				field.SetValue(c, Activator.CreateInstance(t));
			}
		}
	}

	// What the engine prints while the test runs (exceptions thrown from messages among it).
	public static System.IO.StringWriter Log() {
		System.IO.StringWriter log = new System.IO.StringWriter();
		Console.SetOut(log);
		return log;
	}

	public static void NoExceptions(System.IO.StringWriter log) {
		Console.SetOut(new System.IO.StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Assert.False(log.ToString().Contains("Exception"), log.ToString());
	}

	public static void Transformers(GameObject go, params string[] names) {
		TransformerManager manager = go.GetComponent<TransformerManager>();
		foreach(string name in names) {
			BaseTransformer transformer = ScriptableObject.CreateInstance<BaseTransformer>();
			transformer.stateName = name;
			manager.transformers.Add(transformer);
		}
	}
}
