using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A health bar that follows a Destructable and removes itself once the destructable is gone.
/// </summary>
[AddComponentMenu("Scripts/Damage System/Health Bar GUI")]
public class HealthBarGUI : MonoBehaviour
{
	#region Fields

	//world offset from the destructable's position
	public Vector3 Offset;

	//uniform scale of the bar
	public float ScreenRatio = 1f;

	public Image Fill;

	private Destructable _Target;

	#endregion

	#region Public Methods

	public void InitializeEnemyHealthBar(Destructable target)
	{
		_Target = target;
		Refresh();
	}

	#endregion

	#region Unity

	void LateUpdate()
	{
		// Destroyed objects compare equal to null.
		if (_Target == null)
		{
			Destroy(gameObject);
			return;
		}
		Refresh();
	}

	#endregion

	#region Private Methods

	private void Refresh()
	{
		transform.position = _Target.transform.position + Offset;
		transform.localScale = Vector3.one * ScreenRatio;
		Fill.fillAmount = (float)_Target.HP / _Target.MaxHP;
	}

	#endregion
}
