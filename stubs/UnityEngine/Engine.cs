// A stand-in for the Unity engine: the frame loop that a host drives in its place.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Start runs below even for behaviours on inactive objects, unlike Unity, which holds Start
	/// until the object is active.
	/// </summary>
	public static class Engine {
		// The live objects: loaded or instantiated, and not yet destroyed. Any other object is a prefab.
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static double time;
		static HashSet<Component> started = new HashSet<Component>();
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// Clears any earlier scene, then each root and its children become live and get Awake.
		public static void Load(params GameObject[] roots) {
			foreach( var go in objects ) go.gone = true;
			objects.Clear();
			started.Clear();
			touching.Clear();
			time = 0;
			Application.quit = false;
			Wake(roots.SelectMany(Tree).ToList());
		}

		public static void Frame() {
			List<GameObject> live = objects.ToList();
			List<MonoBehaviour> behaviours = live.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
			foreach( var b in behaviours ) {
				if( started.Add(b) ) Call(b, "Start");
			}
			foreach( var b in behaviours ) {
				if( b.gameObject.activeSelf ) Call(b, "Update");
			}

			// Objects made in this frame join the overlap test in the next, after their Start.
			List<BoxCollider> colliders = live.Where(go => go.activeSelf).SelectMany(go => go.components.OfType<BoxCollider>()).ToList();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for( int i = 0; i < colliders.Count; i++ ) {
				for( int j = i + 1; j < colliders.Count; j++ ) {
					BoxCollider a = colliders[i], b = colliders[j];
					// Colliders on the same layer never touch in this stub, and no rigidbody or
					// trigger flag is needed, unlike Unity, whose default layer matrix lets every
					// layer collide.
					if( a.gameObject.layer == b.gameObject.layer || !Overlap(a, b) ) continue;
					now.Add((a, b));
					if( touching.Contains((a, b)) ) continue;
					Send(a.gameObject, "OnTriggerEnter", b);
					Send(b.gameObject, "OnTriggerEnter", a);
				}
			}
			touching = now;

			time += Time.deltaTime;
			foreach( var go in objects.Where(go => go.due <= time).ToList() ) {
				foreach( var child in Tree(go).ToList() ) {
					child.gone = true;
					objects.Remove(child);
				}
				go.transform.parent?.children.Remove(go.transform);
			}
		}

		// Reaches private methods by name, as Unity does.
		internal static void Send(GameObject go, string name, params object[] args) {
			foreach( var b in go.components.OfType<MonoBehaviour>().ToList() ) Call(b, name, args);
		}

		static void Call(MonoBehaviour b, string name, params object[] args) {
			MethodInfo method = b.GetType().GetMethod(name, members);
			method?.Invoke(b, method.GetParameters().Length > 0 ? args : null);
		}

		static bool Overlap(BoxCollider a, BoxCollider b) {
			Vector3 d = a.transform.position + a.center - b.transform.position - b.center;
			return Math.Abs(d.x) * 2 < Math.Abs(a.size.x) + Math.Abs(b.size.x)
				&& Math.Abs(d.y) * 2 < Math.Abs(a.size.y) + Math.Abs(b.size.y)
				&& Math.Abs(d.z) * 2 < Math.Abs(a.size.z) + Math.Abs(b.size.z);
		}

		static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform.children.SelectMany(t => Tree(t.gameObject)));

		static void Wake(List<GameObject> gos) {
			objects.AddRange(gos);
			foreach( var go in gos ) Send(go, "Awake");
		}

		// Clones the whole hierarchy. A reference inside it points at the clone, any other keeps its target.
		internal static T Clone<T>(T original, Vector3? position) where T : Object {
			GameObject root = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(root, map);
			foreach( var (from, to) in map ) {
				if( from is Transform || !(from is Component) ) continue;
				for( Type type = from.GetType(); type != typeof(Component); type = type.BaseType ) {
					// Every field is copied here, private or not and serialized or not, unlike
					// Unity, whose Instantiate copies only serialized fields.
					foreach( var field in type.GetFields(members | BindingFlags.DeclaredOnly) ) {
						object value = field.GetValue(from);
						field.SetValue(to, value is Object obj && map.TryGetValue(obj, out Object inside) ? inside : value);
					}
				}
			}
			copy.transform.position = position ?? root.transform.position;
			Wake(Tree(copy).ToList());
			return (T)map[original];
		}

		static GameObject Copy(GameObject go, Dictionary<Object, Object> map) {
			var copy = new GameObject(go.name) { tag = go.tag, layer = go.layer };
			copy.SetActive(go.activeSelf);
			map[go] = copy;
			map[go.transform] = copy.transform;
			foreach( var component in go.components.Where(c => !(c is Transform)) ) {
				var clone = (Component)Activator.CreateInstance(component.GetType());
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[component] = clone;
			}
			foreach( var child in go.transform.children ) {
				Transform clone = Copy(child.gameObject, map).transform;
				clone.parent = copy.transform;
				clone.localPosition = child.localPosition;
			}
			return copy;
		}
	}
}
