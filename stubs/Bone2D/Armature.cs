// Stand-in for the Bone2D animation runtime's Armature: plays its animations (name, seconds) and calls back when one has run.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        [Serializable]
        public class AnimationData
        {
            public string name;
            public float duration;

            public AnimationData(string name, float duration)
            {
                this.name = name;
                this.duration = duration;
            }
        }

        // What the armature's asset holds, set by the scene.
        public List<AnimationData> animations = new List<AnimationData>();

        public int currentAnimationIndex { get; private set; } = -1;
        public string currentAnimationName => currentAnimationIndex >= 0 ? animations[currentAnimationIndex].name : null;

        float m_time;
        Action m_callback;

        public void PlayAnimation(string animName, Action callback = null, float transitionDuration = -1f)
        {
            int index = animations.FindIndex(a => a.name == animName);
            if (index < 0) Debug.LogWarning("Armature " + name + " has no animation " + animName);
            Play(index, callback);
        }

        public void PlayAnimationByIndex(int index, Action callback = null, float transitionDuration = -1f)
        {
            if (index < 0 || index >= animations.Count)
            {
                Debug.LogWarning("Armature " + name + " has no animation " + index);
                index = -1;
            }
            Play(index, callback);
        }

        void Play(int index, Action callback)
        {
            currentAnimationIndex = index;
            m_time = 0;
            m_callback = callback;
        }

        void Update()
        {
            if (m_callback == null) return;
            m_time += Time.deltaTime;
            if (currentAnimationIndex >= 0 && m_time < animations[currentAnimationIndex].duration) return;
            var callback = m_callback;
            m_callback = null;
            callback();
        }
    }
}
