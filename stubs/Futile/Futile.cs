// Replaces the Futile library's core (Futile, FutileParams, FScreen, FTouch); it draws nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Futile : MonoBehaviour
{
	public static Futile instance;
	public static FStage stage;
	public static FScreen screen;
	public static FAtlasManager atlasManager;
	internal static List<FStage> _stages = new List<FStage>();
	private static FSingleTouchableInterface _capturedTouchable;

	public Camera camera;

	private void Awake()
	{
		instance = this;
		stage = null;
		_stages = new List<FStage>();
		_capturedTouchable = null;
	}

	public void Init(FutileParams futileParams)
	{
		screen = new FScreen(futileParams);
		atlasManager = new FAtlasManager();
		stage = new FStage("Futile.stage");
		_stages = new List<FStage> { stage };
		camera = CreateNewCamera("Futile Camera");
		camera.gameObject.tag = "MainCamera";
	}

	public Camera CreateNewCamera(string name)
	{
		GameObject cameraObject = new GameObject(name);
		cameraObject.transform.position = new Vector3(0, 0, -10);
		Camera newCamera = cameraObject.AddComponent<Camera>();
		newCamera.orthographicSize = screen.halfHeight;
		return newCamera;
	}

	public static void AddStage(FStage newStage)
	{
		_stages.Remove(newStage);
		_stages.Add(newStage);
	}

	public static void RemoveStage(FStage oldStage)
	{
		_stages.Remove(oldStage);
	}

	// Input.mousePosition pixels to screen points from the centre, y up.
	internal static Vector2 MouseScreenPoint()
	{
		Vector3 pixel = Input.mousePosition;
		// The 640 and 360 centre and the divisor of 2 are fixed, so a mouse at pixel (1280, 720)
		// gives (320, 180). That matches FScreen only when the chosen display scale is 2, where
		// halfWidth is 320 and halfHeight is 180. Futile converts with the real screen size and
		// the chosen display scale.
		return new Vector2((pixel.x - 640f) / 2f, (pixel.y - 360f) / 2f);
	}

	private void Update()
	{
		if (stage == null) return;
		FTouch touch = new FTouch { position = MouseScreenPoint() };
		if (Input.GetMouseButtonDown(0))
		{
			List<FNode> touchables = collect(n => n is FSingleTouchableInterface, true);
			for (int i = touchables.Count - 1; i >= 0; i--)
			{
				if (((FSingleTouchableInterface)touchables[i]).HandleSingleTouchBegan(touch))
				{
					_capturedTouchable = (FSingleTouchableInterface)touchables[i];
					break;
				}
			}
		}
		else if (_capturedTouchable != null && Input.GetMouseButton(0))
		{
			_capturedTouchable.HandleSingleTouchMoved(touch);
		}
		if (_capturedTouchable != null && !Input.GetMouseButton(0))
		{
			FSingleTouchableInterface touchable = _capturedTouchable;
			_capturedTouchable = null;
			if (((FNode)touchable).isOnStage) touchable.HandleSingleTouchEnded(touch);
			else touchable.HandleSingleTouchCanceled(touch);
		}

		foreach (FNode node in collect(n => n._updateHandler != null || n is FButton, false))
		{
			if (!node.isOnStage) continue;
			if (node is FButton) ((FButton)node).updateOverState();
			if (node._updateHandler != null) node._updateHandler();
		}
	}

	private void FixedUpdate()
	{
		if (stage == null) return;
		foreach (FNode node in collect(n => n._fixedUpdateHandler != null, false))
		{
			if (node.isOnStage && node._fixedUpdateHandler != null) node._fixedUpdateHandler();
		}
	}

	// Nodes on the stages in draw order (stages in order, parents before children).
	private static List<FNode> collect(Func<FNode, bool> match, bool visibleOnly)
	{
		List<FNode> found = new List<FNode>();
		foreach (FStage eachStage in _stages.ToArray()) collect(eachStage, match, visibleOnly, found);
		return found;
	}

	private static void collect(FNode node, Func<FNode, bool> match, bool visibleOnly, List<FNode> found)
	{
		if (visibleOnly && !node.isVisible) return;
		if (match(node)) found.Add(node);
		if (node is FContainer)
			foreach (FNode child in ((FContainer)node).drawOrder()) collect(child, match, visibleOnly, found);
	}

	// What the screen shows, for the host's `show` command and tests.
	public static List<string> DescribeScreen(string spriteFilter)
	{
		List<string> lines = new List<string>();
		foreach (FNode node in collect(n => true, true))
		{
			if (node.container is FButton && ((FButton)node.container).label == node) continue;
			string at = " @ " + round(node.LocalToGlobal(Vector2.zero));
			if (node is FButton)
			{
				FButton button = (FButton)node;
				lines.Add("button " + (button.label != null ? escape(button.label.text) : button.sprite.element.name) + at);
			}
			else if (node is FLabel)
				lines.Add("label " + escape(((FLabel)node).text) + at);
			else if (node is FSprite && spriteFilter != null && ((FSprite)node).element.name.Contains(spriteFilter))
				lines.Add("sprite " + ((FSprite)node).element.name + at);
		}
		lines.Add("music " + FSoundManager.currentMusicName);
		lines.Add("volume sound " + FSoundManager.soundSource.volume.ToString(CultureInfo.InvariantCulture)
			+ " music " + FSoundManager.musicSource.volume.ToString(CultureInfo.InvariantCulture));
		return lines;
	}

	private static string round(Vector2 point)
	{
		return (int)Math.Round(point.x) + "," + (int)Math.Round(point.y);
	}

	private static string escape(string text)
	{
		return text == null ? "" : text.Replace("\n", "\\n");
	}
}

public class FutileParams
{
	public Vector2 origin;
	internal List<Vector2> resolutionLevels = new List<Vector2>(); // (maxLength, displayScale)

	/// <summary>
	/// The orientation flags are ignored here; Futile uses them to set which device orientations
	/// the screen allows.
	/// </summary>
	public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown)
	{
	}

	public void AddResolutionLevel(float maxLength, float displayScale, float resourceScale, string resourceSuffix)
	{
		// The resource scale and suffix are dropped here, since no art is loaded; Futile uses them
		// to pick and scale the atlas files for the chosen level.
		resolutionLevels.Add(new Vector2(maxLength, displayScale));
	}
}

public class FScreen
{
	public float halfWidth, halfHeight;

	// Screen of 1280x720 pixels; levels come highest first, so the last one at least 1280 long
	// wins, else the first.
	public FScreen(FutileParams futileParams)
	{
		Vector2 chosen = futileParams.resolutionLevels[0];
		foreach (Vector2 level in futileParams.resolutionLevels)
			if (level.x >= 1280f) chosen = level;
		halfWidth = 1280f / chosen.y / 2f;
		halfHeight = 720f / chosen.y / 2f;
	}
}

public class FTouch
{
	public Vector2 position;
}
