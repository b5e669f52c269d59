using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes up player names letter by letter: each next letter is picked from the letters that
/// follow the last `order` letters somewhere in the sample names below. Names are at least
/// minLength letters and at most 20, the length of the name field.
/// </summary>
public class SRMarkovChainNames
{
	private static readonly string[] sampleNames = {
		"albrecht", "bernadine", "cosimo", "delphine", "evander", "florian", "gwendolyn",
		"horatio", "isadora", "jasper", "katrina", "leopold", "marisol", "nikolai",
		"octavia", "percival", "quentin", "rosalind", "sebastian", "theodora"
	};
	
	private const int MAX_LENGTH = 20;
	// Marks the end of a sample name among the followers
	private const char END_OF_NAME = '.';
	
	private int order;
	private int minLength;
	
	private List<string> nameStarts = new List<string>();
	private Dictionary<string, List<char>> followers = new Dictionary<string, List<char>>();
	
	public SRMarkovChainNames(int newOrder, int newMinLength)
	{
		order = newOrder;
		minLength = newMinLength;
		
		foreach (string sampleName in sampleNames)
		{
			nameStarts.Add(sampleName.Substring(0, order));
			
			for (int i = 0; i + order <= sampleName.Length; i++)
			{
				string key = sampleName.Substring(i, order);
				
				if (!followers.ContainsKey(key))
				{
					followers[key] = new List<char>();
				}
				
				if (i + order < sampleName.Length)
				{
					followers[key].Add(sampleName[i + order]);
				}
				else
				{
					followers[key].Add(END_OF_NAME);
				}
			}
		}
	}
	
	/// <summary>
	/// Walks the chain from a random sample start until a name ends; names that end under
	/// minLength are thrown away and walked again.
	/// </summary>
	public string getRandomName()
	{
		string name;
		
		do
		{
			name = nameStarts[Random.Range(0, nameStarts.Count)];
			
			while (name.Length < MAX_LENGTH)
			{
				List<char> nextLetters = followers[name.Substring(name.Length - order)];
				char nextLetter = nextLetters[Random.Range(0, nextLetters.Count)];
				
				if (nextLetter == END_OF_NAME)
				{
					break;
				}
				
				name += nextLetter;
			}
		}
		while (name.Length < minLength);
		
		return char.ToUpper(name[0]) + name.Substring(1);
	}
}
