// Stand-in for the engine's UI components (namespace UnityEngine.UI): state holders that remember
// what the scripts set, so the host can print the screen. Nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; } = string.Empty;

		public Color color { get; set; } = new Color(1, 1, 1);

		public Font font { get; set; }
	}

	public class Image : Behaviour
	{
		public Color color { get; set; } = new Color(1, 1, 1);

		public Sprite overrideSprite { get; set; }
	}

	public class InputField : Behaviour
	{
		public string text { get; set; } = string.Empty;
	}

	public class Button : Behaviour { }
}

// The scripts name this namespace without using a type of it.
namespace UnityEngine.EventSystems
{
	internal static class Unused { }
}
