// A plain stand-in for the Unity engine's math types: left-handed, +Z forward, +Y up, angles in degrees.
using System;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z){ this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator + (Vector3 a, Vector3 b){ return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b){ return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a){ return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d){ return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a){ return a * d; }
		public static Vector3 operator / (Vector3 a, float d){ return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static float Distance (Vector3 a, Vector3 b){ return (a - b).magnitude; }
		public static float Dot (Vector3 a, Vector3 b){ return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross (Vector3 a, Vector3 b){ return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Scale (Vector3 a, Vector3 b){ return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta){
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
		}
		public override string ToString (){ return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w){ this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion operator * (Quaternion a, Quaternion b){
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator * (Quaternion q, Vector3 v){
			var u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
		public static Quaternion Inverse (Quaternion q){ return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		//turns about Z, then X, then Y
		public static Quaternion Euler (Vector3 euler){ return axis(Vector3.up, euler.y) * axis(Vector3.right, euler.x) * axis(Vector3.forward, euler.z); }
		static Quaternion axis (Vector3 a, float degrees){
			double h = degrees * Mathf.Deg2Rad / 2;
			float s = (float)Math.Sin(h);
			return new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(h));
		}
		public Vector3 eulerAngles {
			get {
				double sx = Math.Clamp(-2 * (y * z - x * w), -1, 1);
				return new Vector3(degrees(Math.Asin(sx)), degrees(Math.Atan2(2 * (x * z + y * w), 1 - 2 * (x * x + y * y))),
					degrees(Math.Atan2(2 * (x * y + z * w), 1 - 2 * (x * x + z * z))));
			}
		}
		static float degrees (double radians){
			float d = (float)(radians * Mathf.Rad2Deg) % 360;
			return d < 0 ? d + 360 : d;
		}

		//the turn whose forward is that direction and whose up lies toward +Y
		public static Quaternion LookRotation (Vector3 forward){
			Vector3 f = forward.normalized, r = Vector3.Cross(Vector3.up, f).normalized;
			if(f.magnitude == 0) return identity;
			if(r.magnitude == 0) r = Vector3.right;
			Vector3 u = Vector3.Cross(f, r);
			float trace = r.x + u.y + f.z, s;
			if(trace > 0){
				s = (float)Math.Sqrt(trace + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			}
			if(r.x > u.y && r.x > f.z){
				s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if(u.y > f.z){
				s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			s = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
		}
	}

	public static class Mathf {
		public const float Deg2Rad = (float)Math.PI / 180, Rad2Deg = 180 / (float)Math.PI;
		public static float Lerp (float a, float b, float t){ return a + (b - a) * Math.Clamp(t, 0, 1); }
	}

	public static class Random {
		static System.Random numbers = new System.Random();
		/// <summary>
		/// Numbers come from System.Random, so a seed gives other sequences than the same seed in
		/// Unity.
		/// </summary>
		public static int seed { set { numbers = new System.Random(value); } }
		public static float value { get { return (float)numbers.NextDouble(); } }
		/// <summary>
		/// Unity's float Range can return max; this one never does, as NextDouble stays below 1.
		/// </summary>
		public static float Range (float min, float max){ return min + value * (max - min); }
		//the top is excluded
		public static int Range (int min, int max){ return max > min ? numbers.Next(min, max) : min; }
	}
}
