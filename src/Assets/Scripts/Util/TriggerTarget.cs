using System;
using UnityEngine;

/// <summary>
/// Trigger target.
/// trigger协助类 找到工具可拖进去的碰撞区上
/// </summary>
public class TriggerTarget : MonoBehaviour {
  
    //2D trigger从工具身上找到collideer上的同名Trigger的target事件
    //Tool中找到CollideTarget, 构造动态事件，拖到指定地方
    public event Action<Collider2D> OnTriggerEnter;

    /// <summary>
    /// Forwards Unity's 2D trigger callback to subscribers; does nothing while none are attached.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) {
        if (OnTriggerEnter != null) {
            OnTriggerEnter(col);
        }
    }

}
