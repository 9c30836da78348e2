// Stand-in for NGUI's UILabel: the text and colour of a label, with nothing drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}
