// Stand-in for Unity's legacy AnimationClip: curves bound to a transform path and property (set with
// SetCurve); its length is the time of the last key of its curves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal class Binding
        {
            public string path;
            public string property;
            public AnimationCurve curve;
        }

        internal List<Binding> m_Bindings = new List<Binding>();

        public float length
        {
            get
            {
                float length = 0f;
                foreach (Binding binding in m_Bindings)
                {
                    Keyframe[] keys = binding.curve.keys;
                    if (keys.Length > 0)
                    {
                        length = Mathf.Max(length, keys[keys.Length - 1].time);
                    }
                }
                return length;
            }
        }

        // Only Transform curves on "localPosition.x", ".y" and ".z" are applied when sampled.
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_Bindings.RemoveAll(b => b.path == relativePath && b.property == propertyName);
            m_Bindings.Add(new Binding { path = relativePath, property = propertyName, curve = curve });
        }

        // Applies the curves at the given time to the transforms below root ("" is root itself).
        internal void SampleAt(Transform root, float time)
        {
            foreach (Binding binding in m_Bindings)
            {
                Transform target = binding.path == "" ? root : root.Find(binding.path);
                if (target == null)
                {
                    continue;
                }
                Vector3 position = target.localPosition;
                float value = binding.curve.Evaluate(time);
                switch (binding.property)
                {
                    case "localPosition.x": position.x = value; break;
                    case "localPosition.y": position.y = value; break;
                    case "localPosition.z": position.z = value; break;
                    default: continue;
                }
                target.localPosition = position;
            }
        }
    }
}
