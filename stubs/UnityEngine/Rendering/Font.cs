// Stand-in for Unity (UnityEngine): Font asset and TextMesh (nothing is drawn).
namespace UnityEngine
{
	public class Font : Object
	{
		public Font() { }
	}

	public class TextMesh : Component { }
}
