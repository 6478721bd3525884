/*
 * Visits a stage object's materials, taken from a MUMaterialFinder component when one is present
 * and otherwise from every child renderer, inactive ones included. On Awake each material's shader
 * is replaced by the shader found under the same name.
 */
using UnityEngine;
using System;

/// <summary>
/// ステージオブジェクト.
/// </summary>
public class MUACStageObject : UUMonoBehaviour
{
	protected virtual void EnumMaterials(Action<Material> action)
	{
		if (!EnumFinderMaterials(action))
		{
			EnumRendererMaterials(action);
		}
	}

	protected bool EnumFinderMaterials(Action<Material> action)
	{
		MUMaterialFinder finder	= gameObject.GetComponent<MUMaterialFinder>();
		if (finder != null)
		{
			foreach(Material material in finder.materials)
			{
				action(material);
			}
			return true;
		}
		return false;
	}

	protected void EnumRendererMaterials(Action<Material> action)
	{
		Renderer[] renderers		= gameObject.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer renderer in renderers)
		{
			foreach(Material material in renderer.sharedMaterials)
			{
				// Empty material slots on a renderer are skipped.
				if (material != null)
				{
					action(material);
				}
			}
		}
	}

	protected virtual void Awake()
	{
		EnumMaterials((Material material)=>
		{
			// These are shared materials, so the reassigned shader affects every object using
			// them.
			material.shader		= Shader.Find(material.shader.name);
		});
	}
}
