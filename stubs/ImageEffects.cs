// Stand-ins for Unity's Bloom and ContrastEnhance camera image effects: behaviours holding the
// settings the game sets; nothing is drawn.
using UnityEngine;

public class Bloom : MonoBehaviour
{
	public enum TweakMode { Basic, Complex }
	public enum BloomScreenBlendMode { Screen, Add }
	public enum HDRBloomMode { Auto, On, Off }
	public enum LensFlareStyle { Ghosting, Anamorphic, Combined }

	public TweakMode tweakMode;
	public BloomScreenBlendMode screenBlendMode;
	public HDRBloomMode hdr;
	public LensFlareStyle lensflareMode;
	public float bloomIntensity;
	public float bloomThreshhold;
	public int bloomBlurIterations;
	public float blurWidth;
	public float lensflareIntensity;
	public float lensflareThreshhold;
	public float hollyStretchWidth;
	public int hollywoodFlareBlurIterations;
	public float lensFlareSaturation;
	public Color flareColorA;
	/// <summary>
	/// These shaders are never checked here, while Unity's image effect turns itself off when its
	/// shaders are missing or unsupported.
	/// </summary>
	public Shader lensFlareShader;
	public Shader screenBlendShader;
	public Shader blurAndFlaresShader;
	public Shader brightPassFilterShader;
}

public class ContrastEnhance : MonoBehaviour
{
	public float intensity;
	public float threshhold;
	public float blurSpread;
	public Shader separableBlurShader;
	public Shader contrastCompositeShader;
}
