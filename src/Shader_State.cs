using UnityEngine;

/// <summary>
/// Hellhound_Boss_Remote passes the same states as numbers: 1 for opaque and 0 for transparent.
/// </summary>
public enum Shader_State
{
    Transparent,
    Opaque,
}
