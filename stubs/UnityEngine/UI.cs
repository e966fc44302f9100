// Stand-in for the Unity 4.6 engine's UI (UnityEngine.UI): texts, images and the canvas scaler setting.
// State only: nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class ReferenceResolution : Behaviour
	{
		public float matchWidthOrHeight;
	}
}
