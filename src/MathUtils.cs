/*
 * Static math and formatting helpers: float epsilons, a triangle's unit normal, component-wise
 * vector min and max, quaternion difference and squared norm, and zero-padded timer strings, with
 * centisecond variants that round before splitting off the fraction.
 */
using System.Globalization;
using UnityEngine;

	public class MathUtils {
		public static double DBL_EPSILON = 2.220446049250313E-16; /* smallest such that 1.0+DBL_EPSILON != 1.0 */
		public static float FLT_EPSILON = 1.192092896e-07F; /* smallest such that 1.0f+FLT_EPSILON != 1.0f */
		public static float ZERO_TOLERANCE = 0.0001f;

		/// <summary>
		/// Crosses the edge vectors p1-p2 and p2-p3 and divides by the length. For (0,0,0),
		/// (1,0,0), (0,1,0) this gives V=(-1,0,0), W=(1,-1,0) and the result (0,0,1). Collinear or
		/// repeated points give length zero and NaN components.
		/// </summary>
		public static Vector3 calculateNormal(float x1, float y1, float z1, float x2, float y2, float z2, float x3, float y3, float z3) {
			Vector3 V = new Vector3();

			Vector3 W = new Vector3();
			V.x = x1 - x2;
			V.y = y1 - y2;
			V.z = z1 - z2;

			W.x = x2 - x3;
			W.y = y2 - y3;
			W.z = z2 - z3;

			Vector3 normal = new Vector3();

			normal.x = (V.y * W.z) - (V.z * W.y);

			normal.y = (V.z * W.x) - (V.x * W.z);

			normal.z = (V.x * W.y) - (V.y * W.x);

			float len =
				(normal.x * normal.x) + (normal.y * normal.y) + (normal.z * normal.z);

			len = Mathf.Sqrt(len);

			normal.x /= len;

			normal.y /= len;

			normal.z /= len;

			return normal;
		}

		/// <summary>
		/// Angle in radians of the vector's x/z projection, measured from +z toward +x, in the
		/// range -π to π; y is ignored.
		/// </summary>
		public static float getRoll(Vector3 vector) {
			return Mathf.Atan2(vector.x, vector.z);
		}

		public static Vector3 max(Vector3 v1, Vector3 v2) {
			return new Vector3(v1.x > v2.x ? v1.x : v2.x, v1.y > v2.y ? v1.y : v2.y, v1.z > v2.z ? v1.z : v2.z);
		}

		public static Vector3 min(Vector3 v1, Vector3 v2) {
			return new Vector3(v1.x < v2.x ? v1.x : v2.x, v1.y < v2.y ? v1.y : v2.y, v1.z < v2.z ? v1.z : v2.z);
		}

		public static Quaternion Quatsubtract(Quaternion q1, Quaternion q2) {
			return new Quaternion(
				(q1.x - q2.x),
				(q1.y - q2.y),
				(q1.z - q2.z),
				(q1.w - q2.w)
				);
		}

		/// <summary>
		/// Sum of squared components with no square root, so a unit quaternion gives 1.
		/// </summary>
		public static float Quatnorm(Quaternion q1) {
			return (q1.w * q1.w + q1.x * q1.x + q1.y * q1.y + q1.z * q1.z);
		}

		public static string timerMinutes(float s) {
			return timerMinutes((int) Mathf.Round(s));
		}

		/// <summary>
		/// Integer division splits off the minutes; 125 gives "02:05". Minutes are not capped, so
		/// 6000 gives "100:00".
		/// </summary>
		public static string timerMinutes(int secondes) {
			int minutes = secondes / 60;
			secondes %= 60;
			return (minutes<10?"0":"") + minutes + ":" + (secondes<10?"0":"")+secondes;
		}
		
		public static string timerSecondes(int secondes) {
			return (secondes<10?"0":"")+secondes;
		}

		/// <summary>
		/// Rounds to hundredths, then appends the fraction to the whole seconds with an
		/// invariant-culture dot; 65.37 gives "01:05.37" and 59.996 gives "01:00.00".
		/// </summary>
		public static string timerMinutesCenti(float time) {
			time = Mathf.Round(time * 100) / 100;
			double remainder = time % 1;
			return ""+ timerMinutes((int) time) + remainder.ToString(".00", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Same rounding as timerMinutesCenti but without minutes; 7.5 gives "07.50".
		/// </summary>
		public static string timerSecondesCenti(float time) {
			time = Mathf.Round(time * 100) / 100;
			double remainder = time % 1;
			return ""+ timerSecondes((int)time) + remainder.ToString(".00", System.Globalization.CultureInfo.InvariantCulture);
		}
	}	
