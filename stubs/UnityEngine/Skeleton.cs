// Stand-in for the Unity engine: the core types, declared here so that every file of the
// stand-in can add to them (each part lives in the file named after what it stands in for).
namespace UnityEngine
{
	public partial class Object { }
	public partial class GameObject : Object { }
	public partial class Component : Object { }
	public partial class Behaviour : Component { }
	public partial class MonoBehaviour : Behaviour { }
	public partial class Transform : Component { }
	public partial struct Vector2 { }
	public partial struct Vector3 { }
	public partial struct Quaternion { }
	public partial struct Color { }
}
