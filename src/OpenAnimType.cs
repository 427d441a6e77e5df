using UnityEngine;

/// <summary>
/// 打开动画类型
/// </summary>
public enum OpenAnimType
{
    None,
    Position,
    Scale,
    Alpha,
    ScaleAndAlpha,
    Custom,
}
