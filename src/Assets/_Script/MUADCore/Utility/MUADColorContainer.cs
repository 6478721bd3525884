/*
 * Maps color names to inspector-assigned materials and hands out copies of them. Start builds the
 * table, so GetMaterialColor must not run before it. A lookup returns a new Material cloned from
 * the match, falling back to the default material for null, unknown or empty names.
 */
using UnityEngine;
using System.Collections.Generic;

public class MUADColorContainer : MonoBehaviour
{
	[SerializeField]
	private Material _defaultMat, _grayMat, _sepiaMat, _silhouetteMat, _alphaMat, _alpha50Mat;
	Dictionary<string, Material> colorMaterialContainer;

	#region MonoBehaviour methods
	void Start()
	{
		this.Init();
	}
	#endregion

	private void Init()
	{
		this.colorMaterialContainer = new Dictionary<string, Material>();
		// The empty-string key maps to null, so an empty name takes the default fallback below.
		this.colorMaterialContainer.Add( string.Empty, null );
		this.colorMaterialContainer.Add( "default", this._defaultMat );
		this.colorMaterialContainer.Add( "gray", this._grayMat );
		this.colorMaterialContainer.Add( "sepia", this._sepiaMat );
		this.colorMaterialContainer.Add( "silhouette", this._silhouetteMat );
		this.colorMaterialContainer.Add( "alpha", this._alphaMat );
		this.colorMaterialContainer.Add( "alpha50", this._alpha50Mat );
	}

	public Material GetMaterialColor( string type )
	{
		if ( type == null )
		{
			type = "default";
		}

		Material mat = null;
		this.colorMaterialContainer.TryGetValue( type, out mat );

		if ( mat == null )
		{
			// This branch is also reached when an inspector slot was left unassigned.
			return new Material( this._defaultMat );
		}
		else
		{
			// A copy is returned on every call, so callers can change it without touching the
			// shared material.
			Material cp = new Material( mat );

			return cp;
		}
	}

	public void UpdateColor( GameObject obj )
	{
	}
}
