using UnityEngine;

/// <summary>
/// Scales particle systems along with the objects that carry them.
/// </summary>
public static class ParticleScaler
{
	/// <summary>
	/// Multiplies startSize of every ParticleSystem in the object and its children by scale.
	/// </summary>
	public static void RecursiveScaleParticleSystem(GameObject obj, float scale)
	{
		foreach (ParticleSystem system in obj.GetComponentsInChildren<ParticleSystem>())
		{
			system.startSize *= scale;
		}
	}
}
