using UnityEngine;

/// <summary>
/// Hit points of a ship, enemy, animal, barrier or debris. Damage arrives by a direct call or by
/// SendMessage("ApplyDamage") from bullets, the laser and collisions; the owner checks for hit
/// points below zero itself.
/// </summary>
public class HealthComponent : MonoBehaviour
{
	public float hitPoints;
	public float maxHitPoints;
	/// <summary>
	/// Damage is divided by this, so 1 takes it whole and the saved maximum of 5 a fifth.
	/// </summary>
	public float damageReduction = 1f;
	// Set by any damage, even zero, and never cleared
	public bool isHurt;
	public bool hurtSound = true;
	
	public static HealthComponent Create(GameObject gameObject)
	{
		HealthComponent component = gameObject.AddComponent<HealthComponent>();
		return component;
	}
	
	// Sets the maximum and fills hit points to it
	public void SetMaxHealth(float newMaxHitPoints)
	{
		maxHitPoints = newMaxHitPoints;
		hitPoints = newMaxHitPoints;
	}
	
	public void ApplyDamage(float damage)
	{
		hitPoints -= damage / damageReduction;
		isHurt = true;
		
		if (hurtSound)
		{
			FSoundManager.PlaySound("obnetix-hurt", 0.25f);
		}
	}
	
	// Heals up to the maximum, never past it
	public void ApplyHeal(float heal)
	{
		hitPoints += heal;
		
		if (hitPoints > maxHitPoints)
		{
			hitPoints = maxHitPoints;
		}
	}
	
	/// <summary>
	/// One physical defense pickup adds 0.2 times its modifier, so the range 1..5 takes twenty
	/// pickups at modifier 1. Player.savePowerups caps what is saved.
	/// </summary>
	public void IncreaseDamageReduction(float modifier)
	{
		damageReduction += 0.2f * modifier;
	}
	
	public float getHitPointsPercentage()
	{
		return hitPoints / maxHitPoints;
	}
}
