/*
 * Captures the screen, shows it as a photo in this popup and offers saving and sharing. Start runs
 * as a coroutine. It pauses the game, hides the popup, reads the camera-zone area (or the full
 * screen) into a texture, then shows the texture with a flash. Last, it encodes the texture to
 * JPEG and writes the bytes to a file. Saving uses the JPEG bytes and needs a permission request.
 * Sharing uses the file path. Closing fades the popup out, resumes the game and destroys the
 * popup, and the captured texture is freed on destroy.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SharePopUp : MonoBehaviour {
    public string albumName = "DefaultAlbum";
    public string emailTitle = "email title";
    public string emailContent = "email content!";
    public string facebookContent = "facebook content";
	public string insContent = "ins content";
	public string saveSuccessContent = "Saved succesfully.";
    public Image mask;
    public Transform container;
    public RawImage pic;
    public RectTransform photoIn;

    /// <summary>
    /// JPEG bytes of the capture. They stay null until Start finishes, so saving does nothing
    /// before then.
    /// </summary>
    private byte[] m_bytes;
    /// <summary>
    /// Path of the written screenshot file. Every share button does nothing while this is null or
    /// empty.
    /// </summary>
    private string m_tempPath;
    /// <summary>
    /// Screen-pixel region to capture. It defaults to the whole screen.
    /// </summary>
    private Rect m_rect;
    private GameObject m_camereZone;


    IEnumerator Start() {
        Messenger.DispatchEvent(Director.EVENT_PAUSE);
        Messenger.DispatchEvent(GameManager.EVENT_POPUP);
        m_rect = new Rect(0, 0, Screen.width, Screen.height);
        m_camereZone = GameObject.FindGameObjectWithTag("CameraZone");
        // Child 0 must be the upper-left marker and child 1 the lower-right one. For example,
        // screen points (100,900) and (700,300) give x=100, y=300, width=600, height=600. If the
        // markers are swapped, the width or height is negative.
        if (m_camereZone && m_camereZone.activeSelf) {
            Vector3 p1 = m_camereZone.transform.GetChild(0).position;
            Vector3 p2 = m_camereZone.transform.GetChild(1).position;

            p1 = Camera.main.WorldToScreenPoint(p1);
            p2 = Camera.main.WorldToScreenPoint(p2);
            m_rect.x = p1.x;
            m_rect.y = p2.y;
            m_rect.width = p2.x - p1.x;
            m_rect.height = p1.y - p2.y;
        }

        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        // Matches the photo to the captured shape. The example above gives 600/600 = 1, and a full
        // 1920x1080 screen gives about 1.78.
        pic.GetComponent<AspectRatioFitter>().aspectRatio = m_rect.width / m_rect.height;
        transform.localScale = Vector3.zero;
        pic.rectTransform.sizeDelta = new Vector2(canvasRect.sizeDelta.x, canvasRect.sizeDelta.y);

        canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);

        // Waits two end-of-frame points so the hidden popup and any changes the canvas makes in
        // OnCameraStart are rendered before the pixels are read.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Texture2D texture = Capture();

        yield return new WaitForEndOfFrame();

        transform.localScale = Vector3.one;
        canvas.SendMessage("OnCameraOver", SendMessageOptions.DontRequireReceiver);

        //add fade effect
        GameObject go = new GameObject("__temp");
        // This local mask is a new white Image and is separate from the mask field that
        // OnClickClose fades. It is 2048 wide so it covers the canvas. It stays opaque for 0.25 s,
        // fades over 0.75 s, then destroys its object.
        Image mask = go.AddComponent<Image>();
        mask.rectTransform.sizeDelta = new Vector2(2048,2048);
        go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        mask.DOFade(0, 0.75f).SetDelay(0.25f).OnComplete(delegate {
            Destroy(go);
        });

        yield return new WaitForSeconds(0.1f);

        pic.texture = texture;

        // Grows photoIn by the photo's size, so calling this again would grow it again.
        photoIn.sizeDelta += (pic.transform as RectTransform).sizeDelta;

        yield return new WaitForSeconds(0.1f);

        // Quality 90 on Unity's 1–100 scale. SaveToLocal reads m_bytes, so it must run after this
        // line.
        m_bytes = texture.EncodeToJPG(90);
        m_tempPath = SaveToLocal();
    }

	/// <summary>
	/// Handlers are attached only on iOS and Android, and OnDisable removes them. OnClickClose sets
	/// enabled to false, which detaches them before the popup is destroyed.
	/// </summary>
	void OnEnable() {
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android) {
			PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
			PluginManager.Instance.OnShareDidFailed += OnShareDidFailed;
			PluginManager.Instance.OnShareDidSuccessed += OnShareDidSuccessed;
			PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
		}       
    }

	void OnDisable() {
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.Android) {
			PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
			PluginManager.Instance.OnShareDidFailed -= OnShareDidFailed;
			PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
			PluginManager.Instance.OnShareDidSuccessed -= OnShareDidSuccessed;
		}    
    }

	/// <summary>
	/// Each plugin result is reported to the user through the SDK's alert dialog.
	/// </summary>
	void OnShareDidSuccessed() {
		PluginManager.Instance.internalSDk.popAlertDialog("Successefully shared.");    
	}

	void OnShareDidFailed() {
		PluginManager.Instance.internalSDk.popAlertDialog("Fail to share. Please check your setting.");    
	}

	void OnImageSaveFailed() {
		PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");		  
	}

	void OnImageSaveSuccessed() {
		PluginManager.Instance.internalSDk.popAlertDialog(saveSuccessContent);		  
	}

    /// <summary>
    /// ReadPixels copies from the active render target at m_rect into the texture's origin, and
    /// Apply uploads the copy. The width and height are truncated to whole pixels, and RGB24 keeps
    /// no alpha.
    /// </summary>
    private Texture2D Capture() {
        Texture2D texture = new Texture2D((int)m_rect.width, (int)m_rect.height, TextureFormat.RGB24, false);
        texture.ReadPixels(m_rect, 0, 0);
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// The enabled check blocks a second close. Disabling also blocks the share buttons. The
    /// container shrinks over 0.5 s, and the mask fades from 0.4 s to 0.65 s. When the fade ends,
    /// the game resumes and the popup is destroyed.
    /// </summary>
    public void OnClickClose() {
        if (enabled == true) {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
            enabled = false;

            container.DOScale(0f, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0f, 0.25f).SetDelay(0.4f).OnComplete(delegate() {
                Messenger.DispatchEvent(Director.EVENT_RESUME);
                Destroy(gameObject);
            });
        }       
    }


    #region Plugin Calls
    public void OnClickDown() {
        if (m_bytes == null) return;

		AudioManager.Instance.PlaySoundEffect("UI/button_common");        
        // Assigning the callback replaces any earlier one. A denial shows the failure alert here
        // only on Android.
        PluginManager.Instance.OnPermissionAction = delegate (bool value) {
			if(value)
				PluginManager.Instance.sharePlugin.SaveImage(albumName, m_bytes, m_bytes.Length);
			else if (Application.platform == RuntimePlatform.Android)
				OnImageSaveFailed();
        };
        PluginManager.Instance.RequestPermission();			
    }

    public void OnClickFB() {
        if (enabled == true && !string.IsNullOrEmpty(m_tempPath)) {
            PluginManager.Instance.sharePlugin.ShareToFacebook(facebookContent, m_tempPath);
        }
    }

    public void OnClickTwitter() {
        if (enabled == true && !string.IsNullOrEmpty(m_tempPath)) {
			string content = string.Empty;		
			if(!string.IsNullOrEmpty(UnlockManager.downloadLink))
			{ 			
				content += UnlockManager.downloadLink;
			}
            // The download link is appended after the fixed text only when UnlockManager has one.
            PluginManager.Instance.sharePlugin.ShareToTwitter("The 1920s Face Paint Party is soooo cool~~~ " + content, m_tempPath);
        }    
    }

    public void OnClickEmail() {
        if (enabled == true && !string.IsNullOrEmpty(m_tempPath)) {			
			string content = string.Empty;		
			if(!string.IsNullOrEmpty(UnlockManager.downloadLink))
			{ 			
				content += UnlockManager.downloadLink;
			}
			PluginManager.Instance.sharePlugin.ShareToEmail(emailTitle, emailContent + content, m_tempPath);
        }
    }
	    
	public void OnClickIns() {
		if (enabled == true && !string.IsNullOrEmpty(m_tempPath)) {			
			string content = string.Empty;		
			if(!string.IsNullOrEmpty(UnlockManager.downloadLink))
			{ 			
				content += UnlockManager.downloadLink;
			}

			PluginManager.Instance.sharePlugin.ShareToInstagram(insContent, m_tempPath);
		}
	}

    #endregion



    /// <summary>
    /// In the editor, dataPath ends in "Assets" (6 characters), so "C:/Game/Assets" becomes
    /// "C:/Game/screenshot.jpg". Each capture overwrites the same file. The method returns null
    /// when there are no bytes.
    /// </summary>
    private string SaveToLocal() {
        if (m_bytes != null && m_bytes.Length > 0) {
            if (Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.WindowsEditor) {
                //Editor
                string path = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/screenshot.jpg";
                File.WriteAllBytes(path, m_bytes);
                return path;
            }
            else {
                string path = Application.persistentDataPath + "/screenshot.jpg";
				File.WriteAllBytes(path, m_bytes);
                return path;
            }
        }
        return null;
    }

    /// <summary>
    /// A Texture2D is a native Unity object that garbage collection does not free, so it must be
    /// destroyed here.
    /// </summary>
    void OnDestroy() {
        Destroy(pic.texture);
        m_bytes = null;
    }
}
