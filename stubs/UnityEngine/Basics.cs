// A stand-in for the Unity engine: vectors, numbers, and the input, time and screen state that the host sets.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 right => new Vector2(1, 0);

		public Vector2 normalized {
			get {
				float m = (float)Math.Sqrt(x * x + y * y);
				return m > 0 ? new Vector2(x / m, y / m) : zero;
			}
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public override bool Equals(object o) => o is Vector2 v && this == v;
		public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode();
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion {
		public static Quaternion identity => new Quaternion();
	}

	public static class Mathf {
		public const float Deg2Rad = (float)(Math.PI / 180);

		public static float Abs(float f) => Math.Abs(f);
		// 1 for 0, as in Unity.
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		// Halves go to the even number.
		public static float Round(float f) => (float)Math.Round(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Sin(float f) => (float)Math.Sin(f);
	}

	public static class Random {
		static System.Random random = new System.Random();

		// max is excluded.
		public static int Range(int min, int max) => random.Next(min, max);
		// max is included.
		public static float Range(float min, float max) => min + (max - min) * (random.Next(0x1000001) / (float)0x1000000);
	}

	public static class Time {
		// Set by the host for each frame.
		public static float deltaTime = 1 / 60f;
	}

	public enum KeyCode { Return = 13, Escape = 27, F1 = 282 }

	public static class Input {
		// The keys pressed in this frame and the axes held, both set by the host.
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0;
	}

	public static class Screen {
		// Kept for the host to show; nothing is drawn.
		public static int width, height;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application {
		// The host stops when this is raised.
		public static bool quit;

		public static void Quit() { quit = true; }
	}
}
