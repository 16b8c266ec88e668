using UnityEngine;

public partial class ShieldControl
{
	/// <summary>
	/// Puts the next pickup in a random lane within the screen height at the same x, heading left
	/// across the screen.
	/// </summary>
	void ResetShield(ref Vector2 position, out Vector2 direction)
	{
		position = new Vector2(position.x, Random.Range(-screenHeight / 2f, screenHeight / 2f));
		direction = new Vector2(-1f, 0f);
	}
}
