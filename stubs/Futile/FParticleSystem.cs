// Replaces the Futile library's particle system; it draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class FParticleDefinition
{
	public FAtlasElement element;
	public float x, y, speedX, speedY, delay, lifetime = 1f;
	public float startScale = 1f, endScale = 1f, startRotation, endRotation;
	public Color startColor = Color.white, endColor = Color.white;

	public FParticleDefinition(string elementName) { SetElementByName(elementName); }

	public void SetElementByName(string elementName)
	{
		element = Futile.atlasManager.GetElementWithName(elementName);
	}

	internal FParticleDefinition copy() { return (FParticleDefinition)MemberwiseClone(); }
}

public class FParticleSystem : FNode
{
	private class Particle
	{
		public FParticleDefinition definition;
		public float age;
	}

	private int _maxParticles;
	private List<Particle> _particles = new List<Particle>();

	public FParticleSystem(int maxParticles)
	{
		_maxParticles = maxParticles;
		ListenForUpdate(HandleUpdate);
	}

	// The definition is copied, so callers may change and reuse it; when full, the oldest
	// particle gives way.
	public void AddParticle(FParticleDefinition definition)
	{
		if (_maxParticles <= 0) return;
		if (_particles.Count >= _maxParticles) _particles.RemoveAt(0);
		_particles.Add(new Particle { definition = definition.copy() });
	}

	private void HandleUpdate()
	{
		float dt = Time.deltaTime;
		foreach (Particle particle in _particles)
		{
			FParticleDefinition d = particle.definition;
			if (d.delay > 0f)
			{
				d.delay -= dt;
				continue;
			}
			// Only position and age advance here; Futile's particles also move from their start to
			// their end scale, colour and rotation over their lifetime.
			particle.age += dt;
			d.x += d.speedX * dt;
			d.y += d.speedY * dt;
		}
		_particles.RemoveAll(particle => particle.definition.delay <= 0f && particle.age >= particle.definition.lifetime);
	}
}
