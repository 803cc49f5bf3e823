/*
 * Stores, for each animation frame, where the left and right boosters sit and whether the frame
 * has boosters at all. Lookups clamp the frame index into the stored range.
 */
using System;

using UnityEngine;

namespace App.Game.Players
{
    [Serializable]
    public class BoosterMapFrame
    {
        public bool IsEmpty;
        public Vector3 Left;
        public Vector3 Right;
    }

    public class BoosterMap : ScriptableObject
    {
        [SerializeField]
        public BoosterMapFrame[] Frames;

        /// <summary>
        /// With 10 frames, frame 12 reads frame 9 and frame -3 reads frame 0; the same clamping
        /// applies to both position lookups.
        /// </summary>
        public bool IsEmpty(int frame)
        {
            return Frames[Mathf.Clamp(frame, 0, Frames.Length - 1)].IsEmpty;
        }

        public Vector3 LeftBoosterPosition(int frame)
        {
            return Frames[Mathf.Clamp(frame, 0, Frames.Length - 1)].Left;
        }

        public Vector3 RightBoosterPosition(int frame)
        {
            return Frames[Mathf.Clamp(frame, 0, Frames.Length - 1)].Right;
        }
    }
}
