using UnityEngine;

/// <summary>翼のクラス</summary>
public class MUPuppetWing : MUPuppetAccessory
{
}
