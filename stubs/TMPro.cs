// Stand-in for TextMeshPro (TMPro): the text is held for the host to print; nothing is drawn.
namespace TMPro {
	public class TextMeshPro : UnityEngine.Component { public string text; }
}
