using UnityEngine;

/// <summary>天衣のクラス</summary>
public class MUPuppetCelestialRaiment : MUPuppetAccessory
{
}
