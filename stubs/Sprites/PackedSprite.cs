// Stand-in for the sprite package's PackedSprite: keeps the animation shown and whether the sprite
// is hidden; nothing is drawn.
using System;
using UnityEngine;

public class PackedSprite : MonoBehaviour
{
	/// <summary>The sprite's animation names, as the scene gives them; PlayAnim by index names from here.</summary>
	public string[] animations = new string[0];
	public float width, height;
	public string shownAnimation = "";
	Camera spriteCamera;
	bool hidden;

	public Camera renderCamera
	{
		get { return spriteCamera ? spriteCamera : Camera.main; }
		set { spriteCamera = value; }
	}

	public void PlayAnim(string name) { shownAnimation = name; }
	public void PlayAnim(int index) { PlayAnim(index >= 0 && index < animations.Length ? animations[index] : index.ToString()); }
	public string GetAnim(string name) { return Array.IndexOf(animations, name) >= 0 ? name : null; }
	public void RevertToStatic() { shownAnimation = ""; }
	public void Hide(bool hide) { hidden = hide; }
	public bool IsHidden() { return hidden; }
}
