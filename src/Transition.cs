/*
 * Fades a full-screen image toward a target alpha, moving 1/fadeTime per second; fading out shows
 * the image first, and the image is hidden again once alpha reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene fade: PlayFadeOutAnim darkens a full-screen image, PlayFadeInAnim clears it again.
/// </summary>
public class Transition : MonoBehaviour
{
	public Image fadeImage;
	public float fadeTime = 0.5f;
	float alpha;
	float target;

	private static Transition instance;
	public static Transition Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
	}

	public void PlayFadeOutAnim()
	{
		target = 1f;
		fadeImage.gameObject.SetActive(true);
	}

	public void PlayFadeInAnim()
	{
		target = 0f;
	}

	void Update()
	{
		if (alpha == target)
		{
			return;
		}
		float step = Time.deltaTime / fadeTime;
		// The clamp lands alpha exactly on target, so the equality check above stops the updates;
		// at fadeTime 0.5 and 60 fps, each step is about 0.033.
		alpha = target > alpha ? System.Math.Min(target, alpha + step) : System.Math.Max(target, alpha - step);
		Color c = fadeImage.color;
		fadeImage.color = new Color(c.r, c.g, c.b, alpha);
		if (alpha == 0f)
		{
			fadeImage.gameObject.SetActive(false);
		}
	}
}
