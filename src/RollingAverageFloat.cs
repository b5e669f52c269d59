/*
 * Keeps a running sum over the last maxSamples floats, pre-filled with the starting value, so
 * taking the average needs no loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollingAverageFloat
{
	private List<float> list = new List<float>();
	private float total = 0.0f;
	private int maxSamples = 10;
	
	// constructor
	public RollingAverageFloat(float newValue, int numSamples = 10)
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
		total = 0.0f;
		for(int i=0; i < maxSamples; i++)
		{
			list[i] = 0.0f;
		}
	}
	
	public void add(float newValue)
	{
		if (list.Count >= maxSamples)
		{
			float lastElement = list[list.Count-1];
			list.RemoveAt(list.Count-1);
			total -= lastElement;
		}
		
		total += newValue;
		list.Insert(0, newValue);
	}
	
	public float getAverage()
	{
		// Divides by the window size, not by the list count: ten 2s then add(12) gives (20 - 2 +
		// 12) / 10 = 3.
		return total / maxSamples;
	}
}
