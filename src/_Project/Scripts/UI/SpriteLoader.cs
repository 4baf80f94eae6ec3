/*
 * A coroutine that waits one frame, reads an image under Application.streamingAssetsPath into a
 * texture, and passes the caller a sprite covering the whole texture at 100 pixels per unit.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class SpriteLoader
{
	public enum ResourceType
	{
		StreamingAssets
	}

	public static IEnumerator LoadTexture(ResourceType type, string path, Action<Sprite> done)
	{
		return LoadTexture(type, path, done, new Vector2(0.5f, 0.5f), SpriteMeshType.Tight);
	}

	public static IEnumerator LoadTexture(ResourceType type, string path, Action<Sprite> done, Vector2 pivot, SpriteMeshType meshType)
	{
		yield return null;

		// a missing file gives a blank placeholder
		string file = Path.Combine(Application.streamingAssetsPath, path);
		// LoadImage resizes the texture to match the image, so the sprite rect below must be taken
		// after loading.
		Texture2D texture = new Texture2D(2, 2);
		if (File.Exists(file))
		{
			texture.LoadImage(File.ReadAllBytes(file));
		}
		texture.name = path;

		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), pivot, 100f, 0, meshType);
		sprite.name = path;
		done(sprite);
	}
}
