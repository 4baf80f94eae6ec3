/*
 * Animates the map's top buttons into place and keeps the sound toggle in step with the saved
 * "audio" preference. "audio" 1, the default, means sound on, and the toggle being on means muted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MapUIController : MonoBehaviour
{
    public Toggle btnSound;
    public RectTransform btnHome;
    public RectTransform btnMoregame;
    public RectTransform btnStore;
    Sequence m_HandTipQue;
    public void Init()
    {

    }

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.1f);
        // The home and store buttons drop at once and the sound button follows 0.2 s later. The
        // three sound calls pass 0, 0.2 and 0.4 as their last argument.
        btnHome.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0);
        ((RectTransform)(btnSound.transform)).DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
        btnStore.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);

        var audio = PlayerPrefs.GetInt("audio", 1);
        // isOn is set before the listener is added, so restoring the saved state doesn't trigger
        // OnAudioChange.
        btnSound.GetComponent<Toggle>().isOn = audio == 0 ? true : false;
        btnSound.GetComponent<Toggle>().onValueChanged.AddListener(OnAudioChange);
    }

    void OnAudioChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSound.GetComponent<Toggle>().isOn = flag;
        // A true flag stores 0 and silences the listener. A false flag stores 1 and restores full
        // volume.
        PlayerPrefs.SetInt("audio", flag ? 0 : 1);
        AudioListener.volume = flag ? 0 : 1;
		PlayerPrefs.Save();
    }
}
