using UnityEngine;

/// <summary>
/// Slows its owner after hits from debuffing bullets. Player multiplies the ship's velocity by
/// debuffMovement every physics step, so 1 leaves it free.
/// </summary>
public class MovementComponent : MonoBehaviour
{
	public float debuffMovement = 1f;
	/// <summary>
	/// Per second; a 0.25 debuff wears off in 2.5 s.
	/// </summary>
	private float recoveryRate = 0.1f;
	
	public static MovementComponent Create(GameObject gameObject)
	{
		MovementComponent component = gameObject.AddComponent<MovementComponent>();
		return component;
	}
	
	// Reached by SendMessage from enemy bullets; hits stack, down to a standstill at 0
	public void ApplyMovementDebuff(float movementDebuff)
	{
		debuffMovement -= movementDebuff;
		
		if (debuffMovement < 0f)
		{
			debuffMovement = 0f;
		}
	}
	
	void FixedUpdate()
	{
		debuffMovement += recoveryRate * Time.fixedDeltaTime;
		
		if (debuffMovement > 1f)
		{
			debuffMovement = 1f;
		}
	}
}
