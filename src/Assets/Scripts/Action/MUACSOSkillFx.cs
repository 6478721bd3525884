/*
 * Shows a skill effect by activating the object and playing its particle systems, and hides it by
 * stopping them and deactivating. The particles come from the serialized list, or, if that is
 * empty, from every child particle system, inactive ones included, gathered on first use.
 */
using UnityEngine;

/// <summary>
/// アクティブスキル発動中にアバターにつけるエフェクト.
/// </summary>
public class MUACSOSkillFx : MUACStageObject
{
	/// <summary>
	/// アバターのどこにつけるか.
	/// </summary>
	public enum Position
	{
		Bottom,
		Center,
	}

	[SerializeField]
	Position _position;

	[SerializeField]
	Color _mainColor = Color.white;

	[SerializeField]
	ParticleSystem[] _particles;

	public Position position
	{
		get { return _position; }
	}

	/// <summary>
	/// スキル表示の色.
	/// </summary>
	public Color mainColor
	{
		get { return _mainColor; }
	}

	public void Play()
	{
		// Activated first, because particles under an inactive object do not play.
		gameObject.SetActive(true);
		foreach (ParticleSystem particle in particles)
		{
			particle.Play();
		}
	}

	public void Stop()
	{
		foreach (ParticleSystem particle in particles)
		{
			particle.Stop();
		}
		gameObject.SetActive(false);
	}

	ParticleSystem[] particles
	{
		get
		{
			if (_particles == null || _particles.Length == 0)
			{
				_particles = GetComponentsInChildren<ParticleSystem>(true);
			}
			return _particles;
		}
	}
}
