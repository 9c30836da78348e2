using UnityEngine;

/// <summary>
/// Receives SetText and SetColor and puts them on its object's UILabel.
/// </summary>
[System.Serializable]
public class Label_Text : MonoBehaviour {
	public virtual void SetText(string text) {
		((UILabel)GetComponent(typeof(UILabel))).text = text;
	}
	
	public virtual void SetColor(Color color) {
		((UILabel)GetComponent(typeof(UILabel))).color = color;
	}
}
