// Replaces the Futile library's sound manager, physics units, world root and drawing cursor; it draws nothing.
using UnityEngine;

// Sound is missing: nothing is heard, but the music that would play and both volumes are kept.
public static class FSoundManager
{
	public static string currentMusicName;
	private static AudioSource _soundSource, _musicSource;

	public static AudioSource soundSource { get { if (!_soundSource) _soundSource = makeSource(); return _soundSource; } }
	public static AudioSource musicSource { get { if (!_musicSource) _musicSource = makeSource(); return _musicSource; } }

	private static AudioSource makeSource()
	{
		GameObject holder = GameObject.Find("FSoundManager");
		if (!holder) holder = new GameObject("FSoundManager");
		return holder.AddComponent<AudioSource>();
	}

	public static void PlayMusic(string resourceName, float volume = 1f)
	{
		currentMusicName = resourceName;
	}

	public static void PlaySound(string resourceName, float volume = 1f)
	{
	}
}

public static class FPhysics
{
	public static float METERS_TO_POINTS, POINTS_TO_METERS;
}

public class FPWorld : MonoBehaviour
{
	public static FPWorld instance;

	public static FPWorld Create(float metersToPoints)
	{
		instance = new GameObject("FPWorld Root").AddComponent<FPWorld>();
		FPhysics.METERS_TO_POINTS = metersToPoints;
		FPhysics.POINTS_TO_METERS = 1f / metersToPoints;
		return instance;
	}
}

public class FDrawingCursor
{
	public Vector2 direction;
}
