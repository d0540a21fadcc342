using UnityEngine;

	/// <summary>
	/// Spring stepped once per call by explicit Euler, with the damping factor applied to velocity.
	/// </summary>
	public class SimpleSpring : MonoBehaviour {
		public float xpos; // Position x
		public float tempxpos; // Temporary position	
		private float mass; // Mass
		private float damp; // Dampening
		private float rest_posx; // Position to start from
		private float velx; // Velocity
		private float accel; // Spring acceleration
		private float force; // Spring force
		private float k = 0.2f; // Spring constant -  0.2f : default - Springyness of the spring

		// The engine creates the component through this one: a unit mass, no damping, the default
		// constant, at rest at 0.
		SimpleSpring() : this(0, 0, 1f, 1f, 0.2f) {
		}

		SimpleSpring(float x, int s, float d, float m, float k_in) {
			xpos = tempxpos = x;
			rest_posx = x;
			damp = d;
			mass = m;
			k = k_in;
		}

		void Start () {
		}

		/// <summary>
		/// Damping multiplies the whole velocity every step, so d below 1 shrinks motion and d
		/// above 1 grows it. The result lives in tempxpos and xpos is never changed.
		/// </summary>
		public void Updatee (float tempxpos) {
			
			this.tempxpos = tempxpos;
			//Spring force
			force = -k * (tempxpos- rest_posx);
			//Acceleration
			accel = force / mass;
			//Velocity
			velx = damp * (velx + accel);

			//Position change
			this.tempxpos += velx;
		}
	}
