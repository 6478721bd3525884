/*
 * Replaces the projector material's shader at Start with the projector multiply shader.
 */
using UnityEngine;

[RequireComponent(typeof(Projector))]
public class MUACSOResetShadowShader : MonoBehaviour {

    void Start()
    {
        GetComponent<Projector>().material.shader = MUShader.ProjectorMultiply;
    }
}
