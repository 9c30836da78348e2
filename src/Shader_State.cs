using UnityEngine;

/// <summary>
/// The shader a monster's Change_Shader puts on; its value indexes Change_Shader.shaders.
/// </summary>
public enum Shader_State
{
    Transparent,
    Opaque,
}
