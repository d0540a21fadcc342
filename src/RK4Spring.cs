/*
 * A one-dimensional damped spring advanced with classic fourth-order Runge–Kutta. Each update
 * moves position and velocity forward one time unit under the acceleration -(stiffness·x +
 * damping·v)/mass, which pulls toward position 0.
 */
using UnityEngine;

	public class RK4Spring : MonoBehaviour {
		 private float mass;
		 private float stiffness;
		 private float damping;
		 private float rest_length;
		 private float time = 0;
		 public float position;
		 /// <summary>
		 /// Velocity starts at zero, so the spring moves only once the public position is displaced
		 /// from 0.
		 /// </summary>
		 private float velocity;

		public RK4Spring(float stiffness, float damping, float mass) {
			this.stiffness = stiffness;
			this.damping = damping;
			this.mass = mass;
		}

		private float dx(float t, float x, float v) {
			return v;
		}
		
		/// <summary>
		/// mass must be nonzero, because both terms divide by it.
		/// </summary>
		private float dv(float t, float x, float v) {
			return -stiffness / mass * x - damping / mass * v;
		}

		/// <summary>
		/// Samples the derivative at the start, twice at the midpoint and once at the end, then
		/// blends the samples with weights 1, 2, 2, 1 over 6. t only advances, because neither
		/// derivative depends on it.
		/// </summary>
		private float rk4(float t, float h) {

			float x = position;
			float v = velocity;
			
			float dx_= dx(t, x, v);
			float dv_ = dv(t, x, v);
			
			x = position + (h/2.0f) * dx_;
			v = velocity + (h/2.0f) * dv_;
			
			float dx_b= dx(t, x, v);
			float dv_b = dv(t, x, v);

			x = position + (h/2.0f) * dx_b;
			v = velocity + (h/2.0f) * dv_b;

			float dx_c= dx(t, x, v);
			float dv_c = dv(t, x, v);

			x = position + h * dx_c;
			v = velocity + h * dv_c;

			float dx_d= dx(t, x, v);
			float dv_d = dv(t, x, v);

			position = position + (h/6.0f) * (dx_+2.0f*dx_b+2.0f*dx_c+dx_d);
			velocity = velocity + (h/6.0f) * (dv_+2.0f*dv_b+2.0f*dv_c+dv_d);

			return t+h;
		}

		public void update() {
			time = rk4(time, 1);
		}
	}
