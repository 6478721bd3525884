using UnityEngine;

/// <summary>外套のクラス</summary>
public class MUPuppetMantle : MUPuppetAccessory
{
}
