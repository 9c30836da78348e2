using UnityEngine;

/// <summary>
/// Puts the shader for a Shader_State on the monster's renderers; shaders is indexed by the state.
/// </summary>
[System.Serializable]
public class Change_Shader : MonoBehaviour {
	public Shader[] shaders;
	public Renderer[] renderers;
	
	public virtual void Set_Shader(Shader_State state) {
		foreach (Renderer r in renderers)
			r.material.shader = shaders[(int)state];
	}
}
