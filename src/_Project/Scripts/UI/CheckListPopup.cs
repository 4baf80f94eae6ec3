/*
 * Prepares a checklist popup: it hides each assigned step image, adds the open-book sprite to the
 * popup's preload list, and puts that sprite on the background once the base popup starts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class CheckListPopup : BasePopUp 
{
	public Image bg;
	[Header("完成")]
	public Image step1;
	public Image step2;
	public Image step3;
	public Image step4;
	public Image step5;

	protected override IEnumerator Start()
	{
		if(step1) step1.transform.localScale=Vector3.zero;
		if(step2) step2.transform.localScale=Vector3.zero;
		if(step3) step3.transform.localScale=Vector3.zero;
		if(step4) step4.transform.localScale=Vector3.zero;
		if(step5) step5.transform.localScale=Vector3.zero;

		// Copies the inspector list so the extra entry can be appended; preLoadTextures must not
		// be null here, since the List constructor throws on null.
		var assets=new List<BasePageManager.Asset>(preLoadTextures);
		assets.Add(new BasePageManager.Asset(){
			path="comm/openBook.png",
			type=BasePageManager.AssetType.Sprite,
			meshType=SpriteMeshType.FullRect,
			pivot=Vector2.one*0.5f
		});
		preLoadTextures=assets.ToArray();
		return base.Start();
	}

	protected override void OnStart()
	{
		base.OnStart ();
		// Reads the sprite by the same path key that Start added, so the two strings must match.
		bg.sprite=loadedSprite["comm/openBook.png"];
	}	

	protected override void OnShow()
	{
		base.OnShow ();
	}	
}
