// Stand-in for Unity's UI text (UnityEngine.UI.Text), which can't be had here: a text that the engine
// stand-in prints when it is enabled, not empty and in view.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}
}
