using UnityEngine;

/// <summary>尻尾のクラス</summary>
public class MUPuppetTail : MUPuppetAccessory
{
}
