using System;
using System.Collections.Generic;
using UnityEngine;
using DG;
using DG.Tweening;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class ToolSoundSetting : MonoBehaviour {

    [Serializable]
    public class ToolData {
        public string toolName;
        public CollisionTriggerTool tool;
        [Header("【人声】")]
        public AudioClip pickVoClip;
        public string pickVoPath;
        [Header("【工具拖动中音效】")]
        public AudioClip dragingClip;
        public string dragingSoundPath;
        [HideInInspector]
        public AudioClip startDragClip;
        [HideInInspector]
        public string startDragSoundPath;
        public bool locked;
    }

    [Header("工具音效，加锁批量设置")]
    [Space]
    public Transform[] searchParents;

    [Space]
    public Sprite adLockSprite;

    [Space]
    private string toolPickClipPath = "UI/tools_picked";

    [Space]
    public List<CollisionTriggerTool> tools = new List<CollisionTriggerTool>();
    public List<ToolData> toolDatas = new List<ToolData>();


    void Start() {
        this.name = "[ToolSoundSetting]";
    }

}
