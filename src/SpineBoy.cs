using UnityEngine;

/// <summary>
/// ボディの状態一覧
/// </summary>
public enum SpineBeginnerBodyState
{
    Idle,
    Running,
    Jumping
}
