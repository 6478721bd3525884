/*
 * Canvas whose raw image shows the texture assigned through bg.
 */
using UnityEngine;

using UnityEngine.UI;

public class MUStoryEventTopBackGround : MUBaseCanvas {

    [SerializeField]
    private RawImage _bg;

    public Texture bg { set { _bg.texture = value; } }
}
