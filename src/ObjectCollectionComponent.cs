using System;
using UnityEngine;

/// <summary>
/// The ship's pickup reach: a sphere on a child of the ship's object, on layer 16 so it meets only
/// animals and power-ups, and tagged as the ship so that what it touches knows the ship took it.
/// Its contacts come out of SignalOnCollisionEnter. The radius is kept in points.
/// </summary>
public class ObjectCollectionComponent : MonoBehaviour
{
	public event Action<Collision> SignalOnCollisionEnter;
	
	private PhysicsComponent3D collectorPhysics;
	private float collectorRadius;
	
	public static ObjectCollectionComponent Create(GameObject gameObject)
	{
		ObjectCollectionComponent component = gameObject.AddComponent<ObjectCollectionComponent>();
		return component;
	}
	
	public void AddSphereCollector(float radius)
	{
		// A kinematic body of its own lets the sphere report contacts, and as a child it moves,
		// hides and goes with the ship.
		this.collectorPhysics = PhysicsComponent3D.Create("collectorGO");
		this.collectorPhysics.transform.position = this.transform.position;
		this.collectorPhysics.transform.parent = this.transform;
		this.collectorPhysics.AddRigidBody3D(0f, 1f);
		this.collectorPhysics.AddSphereCollider3D(radius);
		this.collectorPhysics.StopPhysics();
		this.collectorPhysics.gameObject.layer = 16;
		this.collectorPhysics.gameObject.tag = "playerShip";
		this.collectorPhysics.SignalOnCollisionEnter += this.HandleOnCollisionEnter;
		this.collectorRadius = radius;
	}
	
	public float getCollectorRadius()
	{
		return this.collectorRadius;
	}
	
	public void setCollectorRadius(float radius)
	{
		this.collectorRadius = radius;
		this.collectorPhysics.GetComponent<SphereCollider>().radius = radius * FPhysics.POINTS_TO_METERS;
	}
	
	public void increaseCollectorRadius(float amount)
	{
		this.setCollectorRadius(this.collectorRadius + amount);
	}
	
	private void HandleOnCollisionEnter(Collision coll)
	{
		if (this.SignalOnCollisionEnter != null)
		{
			this.SignalOnCollisionEnter(coll);
		}
	}
}
