// Stands in for the Unity engine's math: Vector3, Vector2, Quaternion, Mathf, Random and Color.
// System.Numerics does the arithmetic underneath.
using System;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float magnitude { get { return ((N.Vector3)this).Length(); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static implicit operator N.Vector3(Vector3 v) { return new N.Vector3(v.x, v.y, v.z); }
		public static implicit operator Vector3(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return N.Vector3.Add(a, b); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return N.Vector3.Subtract(a, b); }
		public static Vector3 operator -(Vector3 a) { return -(N.Vector3)a; }
		public static Vector3 operator *(Vector3 a, float d) { return (N.Vector3)a * d; }
		public static Vector3 operator *(float d, Vector3 a) { return (N.Vector3)a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return (N.Vector3)a / d; }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return N.Vector3.Lerp(a, b, Mathf.Clamp01(t)); }

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) {
			return vector.magnitude > maxLength ? vector.normalized * maxLength : vector;
		}

		/// <summary>Degrees from one direction to the other, negative when turning against the axis.</summary>
		public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis) {
			// A zero-length vector normalizes to zero here, so its cosine is 0 and the angle comes
			// out 90, unlike Unity, which gives 0 when either vector has no length.
			float cos = N.Vector3.Dot(from.normalized, to.normalized);
			float angle = MathF.Acos(Mathf.Clamp(cos, -1f, 1f)) * 180f / Mathf.PI;
			return N.Vector3.Dot(axis, N.Vector3.Cross(from, to)) < 0f ? -angle : angle;
		}

		/// <summary>A critically damped spring that reaches the target in about smoothTime, over Time.deltaTime.</summary>
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
			// There is no overshoot check, unlike Unity's SmoothDamp, which snaps to the target
			// and zeroes the velocity when a step would pass it. It also takes no maximum speed.
			float omega = 2f / Math.Max(0.0001f, smoothTime);
			float dt = Time.deltaTime;
			float decay = MathF.Exp(-omega * dt);
			Vector3 change = current - target;
			Vector3 temp = (currentVelocity + change * omega) * dt;
			currentVelocity = (currentVelocity - temp * omega) * decay;
			return target + (change + temp) * decay;
		}

		public override string ToString() { return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ", " + z.ToString("0.00") + ")"; }
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Quaternion {
		public float x, y, z, w;

		public static Quaternion identity { get { return N.Quaternion.Identity; } }

		public static implicit operator N.Quaternion(Quaternion q) { return new N.Quaternion(q.x, q.y, q.z, q.w); }
		public static implicit operator Quaternion(N.Quaternion q) { return new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W }; }

		/// <summary>Turns about z, then x, then y, in degrees.</summary>
		public static Quaternion Euler(Vector3 euler) {
			const float rad = Mathf.PI / 180f;
			return N.Quaternion.CreateFromYawPitchRoll(euler.y * rad, euler.x * rad, euler.z * rad);
		}

		/// <summary>The angles that Euler turns back into this rotation, each in 0..360.</summary>
		public Vector3 eulerAngles {
			get {
				float sinX = Mathf.Clamp(2f * (w * x - y * z), -1f, 1f);
				float ex = MathF.Asin(sinX);
				float ey, ez = 0f;
				if (MathF.Abs(sinX) > 0.9999f) {
					ey = MathF.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
				} else {
					ey = MathF.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
					ez = MathF.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
				}
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(float radians) {
			float degrees = radians * 180f / Mathf.PI % 360f;
			return degrees < 0f ? degrees + 360f : degrees;
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
			// A zero forward normalizes to NaN here, so the whole rotation is NaN, unlike Unity,
			// which logs a message and returns the identity.
			N.Vector3 z = N.Vector3.Normalize(forward);
			N.Vector3 x = N.Vector3.Cross(upwards, z);
			x = x.LengthSquared() < 1e-10f ? N.Vector3.Cross(N.Vector3.UnitX, z) : x;
			x = N.Vector3.Normalize(x);
			N.Vector3 y = N.Vector3.Cross(z, x);
			return N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0f, y.X, y.Y, y.Z, 0f, z.X, z.Y, z.Z, 0f, 0f, 0f, 0f, 1f));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return N.Quaternion.Slerp(a, b, Mathf.Clamp01(t)); }

		internal static Quaternion Inverse(Quaternion q) { return N.Quaternion.Inverse(q); }

		public static Quaternion operator *(Quaternion a, Quaternion b) { return N.Quaternion.Multiply(a, b); }
		public static Vector3 operator *(Quaternion q, Vector3 v) { return N.Vector3.Transform(v, q); }
	}

	public static class Mathf {
		public const float PI = MathF.PI;

		public static float Sin(float f) { return MathF.Sin(f); }
		public static float Pow(float f, float p) { return MathF.Pow(f, p); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
		/// <summary>The max is excluded.</summary>
		public static int Range(int min, int max) { return max > min ? random.Next(min, max) : min; }
	}

	public struct Color {
		public float r, g, b, a;

		public static Color red { get { return new Color { r = 1f, a = 1f }; } }
	}
}
