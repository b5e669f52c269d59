/*
 * Holds an explosion's particle settings and a list of debris objects, and on request bursts a
 * ring of particles and throws the debris outward from a point. Debris sprite names must be added
 * with addDebrisSprite before init or respawnDebrisSprites, because both build nothing while the
 * name list is empty. activateExplosionDebris emits the particles first, then places each debris
 * piece and adds it to the container that init stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionDebrisComponent : MonoBehaviour
{
	private FParticleSystem globalParticles;
	private string explosionParticleSprite;
	private List<string> debrisSpriteList = new List<string>();
	private List<Debris> debrisList = new List<Debris>();
	private FParticleDefinition explosionParticle;
	private FContainer layerContainer;
	private float explosionMaxSpeed;
	private float explosionSizeScaler;

	public static ExplosionDebrisComponent Create(GameObject gameObject)
	{
		ExplosionDebrisComponent result = gameObject.AddComponent<ExplosionDebrisComponent>();
		return result;
	}

	public void addDebrisSprite(string debrisSpriteName)
	{
		debrisSpriteList.Add(debrisSpriteName);
	}

	public void respawnDebrisSprites(int count, FParticleSystem globalParticlesRef, float hitPoints, float debrisDamage = 1000f)
	{
		if (debrisSpriteList.Count <= 0)
		{
			return;
		}
		// Unlike init, this clears the old debris first and picks any sprite at random, index 0
		// included.
		debrisList.Clear();
		for (int i = 0; i < count; i++)
		{
			string debrisSpriteName = debrisSpriteList[UnityEngine.Random.Range(0, debrisSpriteList.Count)];
			Debris debris = new Debris(globalParticlesRef, debrisSpriteName, hitPoints, debrisDamage, "debris");
			debrisList.Add(debris);
		}
	}

	public void init(FContainer parentContainer, FParticleSystem globalParticlesRef, int debrisToSpawn, string particleSprite, float particlesMaxSpeed, float particleSizeScaler, float hitPoints, float debrisDamage = 1000f)
	{
		layerContainer = parentContainer;
		globalParticles = globalParticlesRef;
		explosionParticleSprite = particleSprite;
		explosionMaxSpeed = particlesMaxSpeed;
		explosionSizeScaler = particleSizeScaler;
		if (debrisSpriteList.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < debrisToSpawn; i++)
		{
			string debrisSpriteName;
			// The first piece always uses the first sprite. The rest draw at random from the other
			// sprites, because Random.Range excludes its upper bound, and fall back to the first
			// sprite when it is the only one. init appends to the list without clearing it.
			if (i == 0)
			{
				debrisSpriteName = debrisSpriteList[0];
			}
			else if (debrisSpriteList.Count > 1)
			{
				debrisSpriteName = debrisSpriteList[UnityEngine.Random.Range(1, debrisSpriteList.Count)];
			}
			else
			{
				debrisSpriteName = debrisSpriteList[0];
			}
			Debris debris = new Debris(globalParticles, debrisSpriteName, hitPoints, debrisDamage, "debris");
			debrisList.Add(debris);
		}
	}

	public void activateExplosionDebris(Vector2 sourcePos)
	{
		activateExplosion(sourcePos);
		activateDebris(sourcePos);
	}

	private void activateDebris(Vector2 sourcePos)
	{
		if (debrisList.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < debrisList.Count; i++)
		{
			Debris debris = debrisList[i];
			// Piece i sits at 18·i degrees, converted to radians. Odd pieces start 50 units from
			// the source and even pieces 15. Every fourth piece has its unit offsets truncated to
			// int, which leaves it on the source or one unit away. The second argument spreads
			// angles in whole steps of 360/Count, so 8 pieces get 0, 45, …, 315.
			int offsetX = (int)(50f * Mathf.Sin(18 * i * Mathf.Deg2Rad));
			int offsetY = (int)(50f * Mathf.Cos(18 * i * Mathf.Deg2Rad));
			if (i % 2 == 0)
			{
				offsetX = (int)(15f * Mathf.Sin(18 * i * Mathf.Deg2Rad));
				offsetY = (int)(15f * Mathf.Cos(18 * i * Mathf.Deg2Rad));
			}
			if (i % 4 == 0)
			{
				offsetX = (int)Mathf.Sin(18 * i * Mathf.Deg2Rad);
				offsetY = (int)Mathf.Cos(18 * i * Mathf.Deg2Rad);
			}
			debris.activateDebris(new Vector2(sourcePos.x + offsetX, sourcePos.y + offsetY), i * (360 / debrisList.Count));
			layerContainer.AddChild(debris);
		}
	}

	public void activateExplosion(Vector2 sourcePos)
	{
		for (int i = 0; i < 360; i += 10)
		{
			// The definition is built once and then reused, so its lifetime and scales keep the
			// size scaler in effect at the first explosion. Only position and speed change for
			// each particle.
			if (explosionParticle == null)
			{
				explosionParticle = new FParticleDefinition(explosionParticleSprite);
				explosionParticle.lifetime = explosionSizeScaler * 0.75f;
				explosionParticle.endColor = Color.white;
				explosionParticle.startScale = explosionSizeScaler * 0.75f;
				explosionParticle.endScale = explosionSizeScaler * 0.25f;
				explosionParticle.delay = 0f;
				explosionParticle.startColor = Color.white;
			}
			// The burst has 36 particles, one every 10 degrees. Each starts up to 50 times the
			// scaler from the source and moves outward along the same angle at up to
			// explosionMaxSpeed.
			explosionParticle.x = sourcePos.x + UnityEngine.Random.Range(0f, 50f * explosionSizeScaler) * Mathf.Sin(i * Mathf.Deg2Rad);
			explosionParticle.y = sourcePos.y + UnityEngine.Random.Range(0f, 50f * explosionSizeScaler) * Mathf.Cos(i * Mathf.Deg2Rad);
			explosionParticle.speedX = UnityEngine.Random.Range(0f, explosionMaxSpeed) * Mathf.Sin(i * Mathf.Deg2Rad);
			explosionParticle.speedY = UnityEngine.Random.Range(0f, explosionMaxSpeed) * Mathf.Cos(i * Mathf.Deg2Rad);
			globalParticles.AddParticle(explosionParticle);
		}
	}
}
