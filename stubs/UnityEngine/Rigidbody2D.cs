// Stand-in for Unity's UnityEngine.Rigidbody2D: holds the body's state; no simulation, MovePosition moves the transform at once.
namespace UnityEngine
{
	public partial class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float gravityScale = 1f;
		public float mass = 1f;
		public bool simulated = true;

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public void MovePosition(Vector2 position) { this.position = position; }
	}
}
