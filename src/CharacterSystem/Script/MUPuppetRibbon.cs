using UnityEngine;

/// <summary>リボンのクラス</summary>
public class MUPuppetRibbon : MUPuppetAccessory
{
}
