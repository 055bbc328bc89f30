// Stand-in for 2D Toolkit's animation clip: a small working replacement written from the scripts' calls.

/// <summary>A named run of frames shown at fps frames per second, looping or played once.</summary>
[System.Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name;
	public float fps = 30;

	/// <summary>Sprite name of each frame; the clip lasts frames.Length / fps seconds.</summary>
	public string[] frames = new string[0];

	public WrapMode wrapMode = WrapMode.Loop;
}
