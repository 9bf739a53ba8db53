// A stand-in for the Unity engine: objects, components and the members of them that the scripts call.
// Nothing is drawn and no sound is played; a renderer and an audio source only hold their values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object {
		public virtual string name { get; set; }

		internal virtual bool destroyed => false;

		public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, position);

		// Only GameObjects are destroyed, at the end of the frame in which t runs out. A later call never postpones it.
		public static void Destroy(Object obj, float t = 0) {
			GameObject go = (GameObject)obj;
			go.due = System.Math.Min(go.due, Engine.time + t);
		}

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
	}

	public class Material : Object {}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool gone;
		internal double due = double.MaxValue;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		internal override bool destroyed => gone;

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public void SetActive(bool value) { activeSelf = value; }
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(go => go.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		internal override bool destroyed => gameObject.gone;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(gameObject, methodName); }
	}

	public class Behaviour : Component {}

	public class MonoBehaviour : Behaviour {}

	// No rotation or scale: position is world, localPosition relative to the parent.
	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;

		public Transform parent {
			get => parentTransform;
			set {
				// The world position is kept.
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				parentTransform?.children.Add(this);
				position = world;
			}
		}

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
	}

	public class Collider : Component {}

	// Box overlap stands in for physics: a pair on different layers gets OnTriggerEnter when the boxes begin to overlap.
	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Renderer : Component {
		public Material material;
	}

	public class AudioSource : Behaviour {
		public bool loop;
		public float pan;
		public float volume = 1;
	}

	public class Camera : Behaviour {
		public static Camera main => Engine.objects.Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);
	}
}
