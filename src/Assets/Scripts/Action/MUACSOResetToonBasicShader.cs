/*
 * At Start, replaces this renderer's material shader with the basic toon shader.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MUACSOResetToonBasicShader : MonoBehaviour
{
    void Start()
    {
        var renderer = GetComponent<MeshRenderer>();
        renderer.material.shader = MUShader.ToonBasic;
    }
}
