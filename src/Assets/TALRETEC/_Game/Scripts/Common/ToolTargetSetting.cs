using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class ToolTargetSetting : MonoBehaviour {
     
    //把场景中的target找到绑定到所有的工具上的方法做成自动化编辑器脚本，可大幅度减少场景默认设置造成不必要的修改内容

    //Editor StartCheck() 检查场景内所有可以使用的Target，然后进行相应的数据更新
    public bool startCheck;
    public GameObject[] targets;
    public GameObject[] tools;
    public string[] toolTargetNames;
    public string[] checkedToolTargetNames;
    //Editor SetupToolTarget() 检查场景内所有被强制绑定target的UGUIDrag脚本，根据toolTargetNames配置进行动态查找target
    public bool startSetupToolsTarget;

    public Dictionary<string, int> toolTarget = new Dictionary<string, int>();
    void Start() {
        this.name = "[ToolTargetSetting]";
    }

    private void StartCheck() {
        startCheck = false;
        StartCheckTools();
        StartCheckTargets();
    }

    private void StartCheckTargets() {
        Collider2D[] col2ds = GameObject.FindObjectsOfType<Collider2D>();
        targets = new GameObject[col2ds.Length];

        foreach (Collider2D col in col2ds) {
            string key = col.name;
            int number = 0;
            if (toolTarget.ContainsKey(key)) {
                number =toolTarget[key];
                toolTarget[key] = number+=1;

            } else {
                toolTarget.Add(key,number);
            }
        }
        checkedToolTargetNames = toolTarget.Keys.ToArray();

        for (int i = 0; i < targets.Length; i++) {
            targets[i] = col2ds[i].gameObject;
        }
    }

    private void StartCheckTools() {
        UGUIDrag[] uguiDrags = GameObject.FindObjectsOfType<UGUIDrag>();
        if (toolTargetNames == null || toolTargetNames.Length < uguiDrags.Length) {
            Array.Resize(ref toolTargetNames, uguiDrags.Length);
        }
        tools = new GameObject[uguiDrags.Length];

        for (int i = 0; i < tools.Length; i++) {
            tools[i] = uguiDrags[i].gameObject;
        }

        
    }

    private void StartSetupToolTarget() {
        startSetupToolsTarget = false;
        for (int i = 0; i < tools.Length; i++) {
            CollisionTriggerTool target = tools[i].GetComponent<CollisionTriggerTool>();
            string id = toolTargetNames[i];
            if (target != null && !string.IsNullOrEmpty(id)) {
                List<Collider2D> targetList = new List<Collider2D>();
                List<Transform> arrowList = new List<Transform>();

                foreach (GameObject go in targets) {
                    //物体名字等于或包含key
                    if (go.name == id || go.name.Contains(id)) {
                        targetList.Add(go.GetComponent<Collider2D>());
                        Transform arrow = go.transform.Find("Arrow");
                        if (arrow != null) {
                            arrowList.Add(arrow);
                        }
                    }
                }

                target.colliders = targetList.ToArray();
                target.draggingTips = arrowList.ToArray();

                target.startDragVoice = null;
            }
        }
        Debug.Log("Target设置完成!");
    }

    // Update is called once per frame
    void Update() {
        if (startCheck) {
            StartCheck();
        }

        if (startSetupToolsTarget) {
            StartSetupToolTarget();
        }
    }
}
