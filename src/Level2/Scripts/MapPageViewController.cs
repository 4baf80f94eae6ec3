/*
 * Drives the map screen's visuals and level choice. The container zooms from 1.3× to 1× on Awake
 * and two voice lines play at 1 s and 4 s. Each map button blocks input, plays a sound and an
 * armature animation, then loads level 1 or 2 when the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bone2D;
using DG.Tweening;

public class MapPageViewController : MonoBehaviour
{
    public Transform container;
    [Space]
    public Bone2D.Armature mapArmature;

   private bool m_HaveUnlockMap = false;
   private int m_CurrentUnlockMap = 0;
   private List<Transform> m_PathNodes = new List<Transform>();

    void Awake()
    {
        // Starts enlarged so it eases down to normal size over 2 s.
        container.localScale = Vector3.one * 1.3f;
        container.DOScale(Vector3.one, 2f);
    }

    public void Init()
    {

    }

    public IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(1);
        AudioManager.Instance.PlaySoundEffect("Vo/4", 1, 0);
        yield return new WaitForSeconds(3);
        AudioManager.Instance.PlaySoundEffect("Vo/5", 1, 0);
    }

    public void LoadTap()
    {
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("Sounds/Effect/map_chosen");
        mapArmature.PlayAnimationByIndex(1, ()=>
        {
            LoadLevel(1);
        }, 0);
    }

    public void LoadDiy()
    {
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("Sounds/Effect/map_chosen");
        mapArmature.PlayAnimationByIndex(0, ()=>
        {
            LoadLevel(2);
        }, 0);
    }

    void LoadLevel(int index)
    {
        string levelName = "Level1";
        // Index 2 loads Level2 and any other index loads Level1.
        if (index == 2)
        {
            levelName = "Level2";
        }
        // The chosen level index is stored and saved before loading begins.
        UnlockManager.currentLv = index;
        UnlockManager.instance.SaveCurrentlv();
        // Zooms back out over 3 s while the loading screen comes up.
        container.DOScale(Vector3.one * 1.3f, 3f);
        Loading l = Loading.Create(levelName, 1);
        l.OnLoadStart += (Loading obj) =>
        {
            if (!PluginManager.Instance.IsAdRemovedByIAP)
            {
                // The ad is requested when loading starts, and only if ads weren't removed by
                // purchase.
                PluginManager.Instance.adsPlugin.ShowAd(kAD_INDEX.MAP_OPEN_BACK);
            }
        };
    }
}
