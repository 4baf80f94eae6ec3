/*
 * Turns repeated tool-over-collider calls into per-collider progress for several interaction
 * styles: hooking pieces off, stepping a slot through display frames, erasing a slot by fading it,
 * revealing a slot, or moving the tool onto the target and playing an animation. Progress is kept
 * in HandleTarget components added on demand to the collider and to the tool, and is reported
 * through Messenger progress-indicator events keyed by tool name. When a collider completes, the
 * tool removes it, its drager returns the tool, and OnBack holds the caller's done callback until
 * that return tween ends. One persistent instance is reached through Instance.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommonToolLogicManager : MonoBehaviour {

    static CommonToolLogicManager m_instance;

    public static CommonToolLogicManager Instance {
        get {
            if (m_instance == null) {
                GameObject go = new GameObject();
                // AddComponent runs Awake at once, which names the object, stores it in m_instance
                // and keeps it across scene loads, so later calls take the other branch.
                return go.AddComponent<CommonToolLogicManager>();
            }
            return m_instance;
        }
    }

    private void Awake() {
        // A second copy, such as one placed in a later scene, destroys its whole GameObject so the
        // first instance stays the registered one.
        if (m_instance != null) {
            Destroy(gameObject);
        } else {
            this.name = "[CommonToolLogicManager]";
            m_instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    //the done callback runs on this way back only, not again when the tool comes back later
    static void OnBack(CollisionTriggerTool tool, Action done) {
        // Assigned in two steps because a lambda cannot name a variable in its own initializer;
        // the handler removes itself before calling done.
        Action<UGUIDrag> once = null;
        once = (UGUIDrag obj) => {
            tool.drager.OnTweenOverAction -= once;
            done();
        };
        tool.drager.OnTweenOverAction += once;
    }

    /// <summary>
    /// Each call adds delta to the collider's own counter and to the tool's running total, and the
    /// collider is finished once its counter passes 0.99. With the default 0.04 that takes 25
    /// calls, and with totalColliderCount 4 the tool's progress then reads 25 × 0.04 / 4 = 0.25.
    /// </summary>
    public void HandleHookTool(CollisionTriggerTool tool, Action doneCallback, float delta = 0.04f) {

        //处理箭头指示显示和hide
        Transform arrow = tool.currentCollider.transform.Find("Arrow");
        if (arrow) {
            arrow.gameObject.SetActive(false);
        }

        Transform uiarrow = tool.currentCollider.transform.Find("UIArrow");
        if (uiarrow) {
            uiarrow.gameObject.SetActive(false);
        }

        HandleTarget colliderTarget = tool.currentCollider.transform.GetComponent<HandleTarget>();
        if (colliderTarget == null) {
            colliderTarget = tool.currentCollider.transform.gameObject.AddComponent<HandleTarget>();
        }
        HandleTarget toolTarget = tool.GetComponent<HandleTarget>();
        if (toolTarget == null) {
            toolTarget = tool.gameObject.AddComponent<HandleTarget>();
        }

        // userBool on the tool's HandleTarget records that the hide-indicator listener is
        // attached, so repeated calls add it once.
        if (!toolTarget.userBool) {
            tool.onToolEnd.AddListener(() => {
                Messenger.DispatchEvent("event_hide_progress_indicator");
            });
            toolTarget.userBool = true;
        }

        var toolCol = tool.currentCollider.transform;

        Vector3 shineParticlePos = toolCol.position;//利用currentCollider.transform做的都是瞬时的值
        // On the collider, userBool is a busy flag for the shake: a new shake and clip sound start
        // only after the previous 0.2 s shake completes and clears it.
        if (!colliderTarget.userBool) {
            colliderTarget.userBool = true;
            toolCol.parent.GetChild(0).DOShakePosition(0.2f, new Vector3(0.2f, 0.1f, 0), 30, 90, false, true).OnComplete(
                () => {
                    colliderTarget.userBool = false;
                });
            AudioManager.Instance.PlaySoundEffect("clip");
        }
        colliderTarget.userFloat += delta;
        float result = colliderTarget.userFloat;

        toolTarget.userFloat += delta;
        var progress = toolTarget.userFloat / tool.totalColliderCount;
        Messenger.DispatchEvent<string>("event_show_progress_indicator", tool.name);
        Messenger.DispatchEvent<string, float>("event_set_progress_indicator_progress", tool.name, progress);
        if (result > .99f) {
            // Clones the child that shares its parent's name and spins and drops the copy; its
            // fade depends on what it carries: a SpriteRenderer fade, a SpriteFrame colour tween,
            // or else a shrink to zero, each destroying the copy when done.
            Transform chlidHair = toolCol.parent.Find(toolCol.parent.name);
            Transform newTargetDisplay = GameObject.Instantiate(chlidHair);
            newTargetDisplay.SetParent(toolCol.parent);
            newTargetDisplay.transform.localScale = chlidHair.localScale;
            newTargetDisplay.position = chlidHair.position;
            newTargetDisplay.DOLocalRotate(new Vector3(0, 0, 360), 0.5f).SetRelative();
            newTargetDisplay.DOJump(new Vector3(0, -0.5f, 0), 1, 1, 0.5f).SetRelative();
            SpriteRenderer newTargetRenderer = newTargetDisplay.GetComponent<SpriteRenderer>();
            Bone2D.SpriteFrame displayFrame = newTargetDisplay.GetComponent<Bone2D.SpriteFrame>();
            if (newTargetRenderer) {
                newTargetRenderer.DOFade(0f, 0.1f).SetDelay(0.4f).OnComplete(() => {
                    Destroy(newTargetDisplay.gameObject);
                });
            } else if (displayFrame) {
                DOTween.To(() => displayFrame.color, delegate (Color c) {
                    displayFrame.color = c;
                }, Color.clear, 0.1f).SetDelay(0.4f).OnComplete(() => {
                    Destroy(newTargetDisplay.gameObject);
                });
            } else {
                newTargetDisplay.transform.DOScale(Vector3.zero, 0.2f).SetDelay(0.3f).OnComplete(() => {
                    Destroy(newTargetDisplay.gameObject);
                });
            }

            // The slot is set to a clear colour and displayIndex -1 at the same moment the copy
            // starts falling.
            var slot = tool.currentCollider.transform.GetComponentInParent<Bone2D.Slot>();
            slot.color = Color.clear;
            slot.displayIndex = -1;

            // Runs after the collider is removed: the tool is sent back, doneCallback is queued
            // for the end of that return tween, and the sparkle plays at the position captured
            // before removal.
            tool.RemoveCurrentCollider(() => {
                tool.drager.BackPosition();

                OnBack(tool, doneCallback);

                GamePageManager.gamePageInstance.quanpingsmallParticle.transform.position = shineParticlePos;
                //在此显示对应的小特效
                GamePageManager.gamePageInstance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                Messenger.DispatchEvent("event_hide_progress_indicator");
            });
        }
    }

    /// <summary>
    /// Each call adds 0.01 to the collider counter and shows the slot frame at that value rounded:
    /// 0 below 0.5, 1 from 0.5, 2 from 1.5. Completion needs maxStep 2, about 200 calls, and
    /// progress is counter / 2.
    /// </summary>
    public void HandleCombHair(CollisionTriggerTool tool, Action doneCallback) {
        int maxStep = 2;

        //处理箭头指示显示和hide
        Transform arrow = tool.currentCollider.transform.Find("Arrow");
        if (arrow) {
            arrow.gameObject.SetActive(false);
        }

        Transform uiarrow = tool.currentCollider.transform.Find("UIArrow");
        if (uiarrow) {
            uiarrow.gameObject.SetActive(false);
        }

        HandleTarget colliderTarget = tool.currentCollider.transform.GetComponent<HandleTarget>();
        if (colliderTarget == null) {
            colliderTarget = tool.currentCollider.transform.gameObject.AddComponent<HandleTarget>();
        }
        var toolCol = tool.currentCollider.transform;
        var effectPos = toolCol.position;

        Bone2D.Slot slot = tool.currentCollider.transform.parent.GetComponent<Bone2D.Slot>();

        colliderTarget.userFloat += 0.01f;
        slot.displayIndex = Mathf.RoundToInt(colliderTarget.userFloat);

        var progress = colliderTarget.userFloat / maxStep;
        Messenger.DispatchEvent<string>("event_show_progress_indicator", tool.name);
        Messenger.DispatchEvent<string, float>("event_set_progress_indicator_progress", tool.name, progress);
        // Here the slot fades over 0.5 s and the sparkle plays right away rather than after
        // removal; doneCallback waits for the tool's return and stops the tool's sounds first.
        if (colliderTarget.userFloat >= maxStep) {
            DOTween.To(() => slot.color, delegate (Color color) {
                slot.color = color;
            }, Color.clear, 0.5f);

            tool.RemoveCurrentCollider(() => {
                tool.drager.BackPosition();

                OnBack(tool, () => {
                    tool.StopSounds();
                    doneCallback();
                });

            });

            GamePageManager.gamePageInstance.quanpingsmallParticle.transform.position = effectPos;
            GamePageManager.gamePageInstance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
    }

    /// <summary>
    /// 抹掉系列通用逻辑，涉及回调处理
    /// </summary>
    public void HandleEraseSlot(CollisionTriggerTool tool, Action doneCallback, float delta = 0.005f, bool destoryCollider = true) {
        // Each call lowers the slot's alpha by delta and the collider is finished once alpha
        // reaches 0.3, so from full opacity it takes 0.7 / 0.005 = 140 calls at the default.
        float ERASE_VISIBILITY = 0.3f;

        //处理箭头指示显示和hide
        Transform arrow = tool.currentCollider.transform.Find("Arrow");
        if (arrow) {
            arrow.gameObject.SetActive(false);
        }

        Transform uiarrow = tool.currentCollider.transform.Find("UIArrow");
        if (uiarrow) {
            uiarrow.gameObject.SetActive(false);
        }

        var toolCol = tool.currentCollider.transform;
        var effectPos = toolCol.position;

        Bone2D.Slot slot = tool.currentCollider.transform.parent.GetComponent<Bone2D.Slot>();
        Color newColor = slot.color;
        newColor.a -= delta;

        HandleTarget target = tool.GetComponent<HandleTarget>();
        if (target == null) {
            target = tool.gameObject.AddComponent<HandleTarget>();
        }

        target.userFloat += delta;

        // The denominator counts only the 0.7 of alpha each collider loses before finishing, so
        // with 2 colliders starting opaque, 280 calls give 1.4 / 1.4 = 1.
        var progress = target.userFloat / (tool.totalColliderCount * (1 - ERASE_VISIBILITY));
        Messenger.DispatchEvent<string>("event_show_progress_indicator", tool.name);
        Messenger.DispatchEvent<string, float>("event_set_progress_indicator_progress", tool.name, progress);

        if (!target.userBool) {
            tool.onToolEnd.AddListener(() => {
                Messenger.DispatchEvent("event_hide_progress_indicator");
            });
            target.userBool = true;
        }

        // At or below 0.3 the rest is tweened to clear over 0.5 s instead of being stepped;
        // destoryCollider is passed on to RemoveCurrentCollider.
        if (newColor.a <= ERASE_VISIBILITY) {
            newColor.a = 0f;
            DOTween.To(() => slot.color, delegate (Color color) {
                slot.color = color;
            }, Color.clear, 0.5f);

            tool.RemoveCurrentCollider(() => {
                tool.drager.BackPosition();

                OnBack(tool, () => {
                    tool.StopSounds();
                    doneCallback();
                });
            }, destoryCollider);

            GamePageManager.gamePageInstance.quanpingsmallParticle.transform.position = effectPos;
            GamePageManager.gamePageInstance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        } else {
            // Below the threshold the lowered alpha is written back so the next call continues
            // from it.
            slot.color = newColor;
        }
    }

    /// <summary>
    /// 出现
    /// </summary>
    public void HandleDisplaySlot(CollisionTriggerTool tool, Action doneCallback, float delta = 0.005f, bool destoryCollider = true) {

        var toolCol = tool.currentCollider.transform;

        Bone2D.Slot slot = tool.currentCollider.transform.parent.GetComponent<Bone2D.Slot>();

        Color newColor = slot.color;
        newColor.a += delta;

        var effectPos = toolCol.position;

        // Progress is the alpha itself, and the indicator key joins tool and collider names, so
        // each collider gets its own indicator rather than one per tool.
        var progress = newColor.a / 1f;
        Messenger.DispatchEvent<string>("event_show_progress_indicator", tool.name + toolCol.name);
        Messenger.DispatchEvent<string, float>("event_set_progress_indicator_progress", tool.name + toolCol.name, progress);

        // At full alpha the value is capped at 1 before the write below, the collider is removed,
        // and doneCallback waits for the return tween.
        if (newColor.a >= 1f) {
            newColor.a = 1f;

            tool.RemoveCurrentCollider(() => {
                tool.drager.BackPosition();

                OnBack(tool, () => {
                    tool.StopSounds();
                    doneCallback();
                });
            }, destoryCollider);

            GamePageManager.gamePageInstance.quanpingsmallParticle.transform.position = effectPos;
            GamePageManager.gamePageInstance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
        // Written on every call, including the finishing one.
        slot.color = newColor;
    }

    /// <summary>
    /// 工具移动到目标点，到达后回调
    /// </summary>
    /// <param name="tool">被拖动的工具</param>
    /// <param name="arrivedCallback">到达指示点的回调，一般播放动画</param>
    /// <param name="duration">工具的移动时间</param>
    /// <param name="offset">工具的移动目标偏移量</param>
    public void HandleMoveToTarget(CollisionTriggerTool tool, Action arrivedCallback, float duration = 0.2f, Vector3 offset = default(Vector3)) {
        //处理箭头指示显示和hide
        Transform arrow = tool.currentCollider.transform.Find("Arrow");
        if (arrow) {
            arrow.gameObject.SetActive(false);
        }

        Transform uiarrow = tool.currentCollider.transform.Find("UIArrow");
        if (uiarrow) {
            uiarrow.gameObject.SetActive(false);
        }
        tool.SetDragEnable(false);

        // A relative offset that carries the drager's triggerPos onto the collider: collider at
        // (3, 1) and triggerPos at (1, 0) move the tool by (2, 1), plus offset.
        Vector3 destination = tool.currentCollider.transform.position - tool.drager.triggerPos.position;

        // BlockLayer is shown for the whole move and removed in OnComplete before arrivedCallback
        // runs.
        BlockLayer.Show("BlockLayer2");
        tool.transform.DOMove(destination + offset, duration).SetRelative().OnComplete(() => {
            BlockLayer.Remove();
            arrivedCallback();
        });
    }

    /// <summary>
    /// Moves the tool onto the target and plays playAnim; when it ends, switches to standbyAnim,
    /// plays the sparkle at the collider position captured before the move, returns the tool and
    /// queues doneCallback for the end of the return tween.
    /// </summary>
    public void HandleMoveToTargetAndPlayAnimation(CollisionTriggerTool tool, Action doneCallback, String playAnim, String standbyAnim) {
        Bone2D.Armature toolArmature = tool.GetComponentInChildren<Bone2D.Armature>();

        var toolCol = tool.currentCollider.transform;
        Vector3 effectPos = toolCol.position;

        HandleMoveToTarget(tool: tool, arrivedCallback: () => {
            toolArmature.PlayAnimation(playAnim, () => {
                toolArmature.PlayAnimation(standbyAnim);

                GamePageManager.gamePageInstance.quanpingsmallParticle.transform.position = effectPos;
                GamePageManager.gamePageInstance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");

                BlockLayer.Remove();

                tool.drager.BackPosition();

                OnBack(tool, doneCallback);
            });
        });
    }

}
