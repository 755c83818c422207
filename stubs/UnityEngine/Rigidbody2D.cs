// Stand-in for Unity's UnityEngine.Rigidbody2D: holds the body's state; no simulation, MovePosition moves the transform at once.
namespace UnityEngine
{
	public partial class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public void MovePosition(Vector2 position) { this.position = position; }
	}
}
