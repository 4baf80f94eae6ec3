/*
 * Describes sprites to preload and loads them in sequence. PreLoad walks the assets one at a time
 * and waits on SpriteLoader for each sprite asset, using its pivot and mesh type. It stores each
 * result in the given dictionary under the asset's path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasePageManager : MonoBehaviour
{
	public enum AssetType
	{
		Sprite
	}

	[System.Serializable]
	public class Asset
	{
		public string path;
		public AssetType type = AssetType.Sprite;
		public SpriteMeshType meshType = SpriteMeshType.Tight;
		/// <summary>
		/// A normalized pivot; the default (0.5, 0.5) is the centre.
		/// </summary>
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
	}

	[Header("预加载")]
	public Asset[] preLoadTextures = new Asset[0];
	public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();

	public static IEnumerator PreLoad(Asset[] assets, Dictionary<string, Sprite> loaded)
	{
		foreach (Asset asset in assets)
		{
			if (asset.type == AssetType.Sprite)
			{
				yield return SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, asset.path, sprite => {
					// A repeated path overwrites the earlier sprite.
					loaded[asset.path] = sprite;
				}, asset.pivot, asset.meshType);
			}
		}
	}
}
