// Stand-in for the Unity engine's UI components: they hold what the scripts set; nothing is drawn.
namespace UnityEngine {
	public class Sprite : Object { }
}

namespace UnityEngine.UI {

	public class Graphic : MonoBehaviour {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Slider : MonoBehaviour {
		public float value;
	}

	public class InputField : MonoBehaviour {
		public string text = "";
	}

	public class Toggle : MonoBehaviour { }
}
