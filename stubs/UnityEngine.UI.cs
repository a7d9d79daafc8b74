// Stand-in for the Unity engine's UI (UnityEngine.UI), written for this project so that the game's
// scripts run on .NET without Unity: Graphic, Text, Image and InputField keep their values; nothing
// is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		public virtual string text { get; set; } = string.Empty;
		public int fontSize { get; set; } = 14;
		public Font font { get; set; }

		/// <summary>
		/// The text's font size in a box of the given size, best fit off.
		/// </summary>
		public TextGenerationSettings GetGenerationSettings (Vector2 extents)
		{
			return new TextGenerationSettings {
				fontSize = fontSize,
				resizeTextForBestFit = false,
				resizeTextMinSize = 10,
				resizeTextMaxSize = 40,
				generationExtents = extents,
			};
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class InputField : MonoBehaviour
	{
		public string text { get; set; } = string.Empty;
	}
}
