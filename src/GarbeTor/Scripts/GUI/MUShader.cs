/*
 * Looks up a fixed set of shaders by name once, on first use of the class, and exposes them as
 * static fields; Shader.Find gives null for any shader it cannot find.
 */
using UnityEngine;

public static class MUShader
{
#region Cached
	public static Shader UnlitTexture				= Shader.Find( "Unlit/Texture" );
	public static Shader UnlitTextureAddColor		= Shader.Find( "Unlit/Texture Add Color" );
	public static Shader ProjectorMultiply			= Shader.Find( "Projector/Multiply" );
	public static Shader MobileParticlesAdditive	= Shader.Find( "Mobile/Particles/Additive" );

	public static Shader ToonLit					= Shader.Find( "Toon/Lit" );
	public static Shader ToonBasic					= Shader.Find( "Toon/Basic" );
	public static Shader Custom2DGrayColor			= Shader.Find( "Custom/2DGrayColor" );
#endregion
}
