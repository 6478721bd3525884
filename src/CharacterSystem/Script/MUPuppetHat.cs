using UnityEngine;

/// <summary>帽子のクラス</summary>
public class MUPuppetHat : MUPuppetAccessory
{
}
