using UnityEngine;

/// <summary>
/// The stain left where a ship, enemy or animal is destroyed: particles of one colour scattered
/// around the container's origin. It is built hidden with its owner; on destruction the owner
/// moves it to the wreck and shows it.
/// </summary>
public class GreaseStain : FContainer
{
	public GreaseStain(Color greaseColor, int numberOfParticles, float radius)
	{
		for (int i = 0; i < numberOfParticles; i++)
		{
			FSprite greaseParticle = new FSprite("obnetix-particle");
			greaseParticle.color = greaseColor;
			Vector2 position = SRConstants.calculatePointOnCircle(Random.Range(0f, radius), Random.Range(0f, 360f), Vector2.zero);
			greaseParticle.SetPosition(position.x, position.y);
			AddChild(greaseParticle);
		}
		
		isVisible = false;
	}
}
