/*
 * Puts a popup prefab under the Canvas-tagged object and animates it open and shut. Start pauses
 * the game, waits for checkViewLoaded and the texture preload, calls OnStart, grows the container
 * from scale zero (moving it from startPos, if given) and then calls OnShow. Close, allowed at any
 * point, shrinks it, resumes the game, calls OnClose and destroys it, and OnDestroy frees the
 * sprites and textures in loadedSprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class BasePopUp : MonoBehaviour
{
	public RectTransform container;

	[Header("预加载")]
	public BasePageManager.Asset[] preLoadTextures = new BasePageManager.Asset[0];
	public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();

	[HideInInspector]
	public BaseGameViewController checkViewLoaded;

	Transform m_startPos;
	bool m_closing;

	public static T Show<T>(string prefabName, Transform startPos = null)
	{
		GameObject go = Instantiate(Resources.Load<GameObject>(prefabName));
		go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

		BasePopUp popUp = go.GetComponent<BasePopUp>();
		if (popUp != null)
		{
			popUp.m_startPos = startPos;
		}
		// Goes through object so T needs no constraint; a prefab without a T component gives null
		// for a class T.
		return (T)(object)go.GetComponent(typeof(T));
	}

	protected virtual IEnumerator Start()
	{
		Messenger.DispatchEvent(Director.EVENT_PAUSE);
		Messenger.DispatchEvent(GameManager.EVENT_POPUP);
		Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);

		Vector3 scale = container.localScale;
		Vector3 position = container.position;
		// The real scale and position are kept before the container is hidden at scale zero, so
		// the open tweens can return it to them.
		container.localScale = Vector3.zero;

		while (checkViewLoaded != null && !checkViewLoaded.isPreloaded)
		{
			yield return null;
		}
		yield return BasePageManager.PreLoad(preLoadTextures, loadedSprite);
		// Close may have run during the waits: then neither OnStart nor OnShow is called.
		if (m_closing)
		{
			yield break;
		}
		OnStart();

		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
		if (m_startPos)
		{
			// grows out of startPos
			container.position = m_startPos.position;
			container.DOMove(position, 0.5f).SetEase(Ease.OutQuad);
		}
		yield return container.DOScale(scale, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
		if (!m_closing)
		{
			OnShow();
		}
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void OnShow()
	{
	}

	protected virtual void OnClose()
	{
	}

	protected virtual void OnUnlockContents()
	{
	}

	public virtual void Close()
	{
		if (m_closing) return;
		m_closing = true;
		enabled = false;

		AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
		// Stops the open tweens still running on the container so they can't fight the shrink.
		container.DOKill();
		if (m_startPos)
		{
			container.DOMove(m_startPos.position, 0.4f).SetEase(Ease.InQuad);
		}
		// Resume, OnClose and Destroy wait until the 0.4 s shrink ends.
		container.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack).OnComplete(() => {
			Messenger.DispatchEvent(Director.EVENT_RESUME);
			OnClose();
			Destroy(gameObject);
		});
	}

	protected virtual void OnDestroy()
	{
		Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
		foreach (Sprite sprite in loadedSprite.Values)
		{
			Destroy(sprite.texture);
			Destroy(sprite);
		}
	}

	protected void UnlockToolIcons(RectTransform icons)
	{
		foreach (ToolIconButton icon in icons.GetComponentsInChildren<ToolIconButton>(true))
		{
			icon.Unlock(false);
		}
	}

	protected IEnumerator LoadSpriteAndReplace(string path, SpriteRenderer target)
	{
		yield return SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, sprite => {
			// a sticker may be thrown away before its sprite is loaded
			if (target)
			{
				target.sprite = sprite;
			}
		});
	}
}
