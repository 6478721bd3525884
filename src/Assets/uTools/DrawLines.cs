/*
 * Draws a wobbling wireframe tube with immediate-mode GL in both the post-render and gizmo passes,
 * while Update drifts and spins the object a little every frame.
 */
using UnityEngine;

public class DrawLines : MonoBehaviour {
    public Material lineMat;
    public float NoiseSeed;
    public float radius;

    void Update()
    {
        transform.Translate(0, 0, 0.01f);
        transform.Rotate(new Vector3(0, 0, 0.1f));
    }

    void DrawTile()
    {
        // Both flags are reset at the end so they don't leak into later rendering.
        GL.invertCulling = true;
        GL.wireframe = true;
        lineMat.SetPass(0);
        for (int i = 0; i < 32; i++)
        {
            GL.Begin(GL.TRIANGLE_STRIP);
            for (int j = 0; j < 5; j++)
            {
                float now = Time.time;
                // PerlinNoise gives roughly 0 to 1, so the factor is about 0.5 to 1.5, squashing
                // or stretching y.
                float noise0 = Mathf.PerlinNoise(now + j * NoiseSeed, now + (i + 0) * NoiseSeed) * 1.0f + 0.5f;
                float noise1 = Mathf.PerlinNoise(now + j * NoiseSeed, now + (i + 1) * NoiseSeed) * 1.0f + 0.5f;
                // j from 0 to 4 gives 0°, 90°, …, 360°, so the fifth vertex closes the square
                // ring; each ring i is twisted a further 0.5 radians.
                float x0 = radius * Mathf.Sin(90 * Mathf.Deg2Rad * j + (i + 0) * 0.5f);
                float y0 = radius * Mathf.Cos(90 * Mathf.Deg2Rad * j + (i + 0) * 0.5f);
                // Each pair joins ring i at depth i*0.5 to ring i+1 at (i+1)*0.5, forming one
                // strip segment.
                GL.Vertex3(x0, y0 * noise0, (i + 0) * 0.5f);
                GL.Vertex3(x0, y0 * noise1, (i + 1) * 0.5f);
            }
            GL.End();
        }

        GL.wireframe = false;
        GL.invertCulling = false;
    }

    void OnPostRender()
    {
        DrawTile();
    }
    void OnDrawGizmos()
    {
        DrawTile();
    }
    
}
