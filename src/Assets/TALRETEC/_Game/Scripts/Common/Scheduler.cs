/*
 * Lazily creates a single Scheduler component holding a string-keyed dictionary of ScheduleTarget
 * records, each pairing an Action with an interval and a repeat count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scheduler : MonoBehaviour {

    private class ScheduleTarget {
        public Action function;
        /// <summary>
        /// Defaults are an empty key and a 0.001 s interval.
        /// </summary>
        public string key = string.Empty;
        public float interval = 0.001f;
        public int times = -1;           //重复次数-1为无限次
    }

    static Scheduler m_instance;
    Dictionary<string, ScheduleTarget> _scheduleFunctionsDic = new Dictionary<string, ScheduleTarget>();

    public static Scheduler Instance {
        get {
            if (m_instance == null) {
                GameObject go = new GameObject();
                go.name = "Scheduler";
                // AddComponent runs Awake, which renames the object to [Scheduler] and stores it;
                // unlike CommonToolLogicManager, the object is not kept across scene loads.
                return go.AddComponent<Scheduler>();
            }
            return m_instance;
        }
    }

    private void Awake() {
        if (m_instance != null) {
            Destroy(gameObject);
        } else {
            this.name = "[Scheduler]";
            m_instance = this;
        }
    }

    bool CheckScheduler(string key, Action func) {
        return true;
    }

    public void Schedule(string key, Action function) {

        if (!CheckScheduler(key, function)) {
            Debug.Log("Schedule: " + key + " is running! ");
            return;
        }

    }

    public void Schedule(string key, float interval, Action function) {
    }
    public void Schedule(string key, float interval, int times, Action function) {
    }
    public void Pause() {
    }
    public void Resume() {
    }

    void Start() {

    }

    void Update() {
    }

    
}
