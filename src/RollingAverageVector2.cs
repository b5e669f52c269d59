/*
 * Works like the float version for Vector2 values. add drops the oldest sample from the end and
 * inserts the new one at the front, which keeps total equal to the window's sum.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollingAverageVector2
{
	private List<Vector2> list = new List<Vector2>();
	private Vector2 total = Vector2.zero;
	private int maxSamples = 10;
	
	// constructor
	public RollingAverageVector2(Vector2 newValue, int numSamples = 10)
	{
		maxSamples = numSamples;
		for(int i=0; i < maxSamples; i++)
		{
			list.Add(newValue);
			total += newValue;
		}
		
	}
	
	public void reset()
	{
		// Rebuilds the window as maxSamples zero vectors, so the average reads zero until new
		// samples push them out.
		list.Clear();
		total = Vector2.zero;
		for(int i=0; i < maxSamples; i++)
		{
			list.Add(Vector2.zero);
		}
	}

	public void add(Vector2 newValue)
	{
		if (list.Count >= maxSamples)
		{
			Vector2 lastElement = list[list.Count-1];
			list.RemoveAt(list.Count-1);
			total -= lastElement;
		}
		
		total += newValue;
		list.Insert(0, newValue);
	}
	
	public Vector2 getAverage()
	{
		return total / maxSamples;
	}
}
