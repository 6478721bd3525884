using UnityEngine;

/// <summary>髪のクラス</summary>
public class MUPuppetHair : MUPuppetAccessory
{
}
