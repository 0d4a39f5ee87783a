// Stands in for UnityEngine.UI: Text and RawImage hold their state; nothing is drawn.
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
	}

	public class RawImage : Behaviour {
		/// <summary>The object's transform, which is a RectTransform on a UI object.</summary>
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}
}
