/*
 * At Start, replaces this renderer's material shader with the lit toon shader.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MUACSOResetToonLitShader : MonoBehaviour
{
    void Start()
    {
        var renderer = GetComponent<MeshRenderer>();
        renderer.material.shader = MUShader.ToonLit;
    }
}
