/*
 * Base screen container: changePage adds it to the stage, then calls Start.
 */
using UnityEngine;

public class Page : FContainer
{
	
	public Page ()
	{
	}
	
	public virtual void Start()
	{
		
	}
}
