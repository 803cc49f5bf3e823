/*
 * Describes how the player enters and leaves an element: enter and exit directions, the exit frame
 * and an early exit frame, and two child anchors named "PlayerIn" and "PlayerOut". Awake runs
 * Setup, which finds these anchors or creates them, so InTransform and OutTransform are set before
 * other Start methods read them.
 */
using UnityEngine;

namespace App.Game.Players
{
    public class PlayerBlocking : MonoBehaviour
    {
        [SerializeField]
        private PlayerBlockingDirection m_EnterDirection;
        [SerializeField]
        private PlayerBlockingDirection m_ExitDirection;
        [SerializeField]
        private int m_ExitFrame;
        [SerializeField]
        private int m_EarlyExitFrame;

        /// <summary>
        /// The Vector2 cast sets z to 0, so the position lies in the play plane whatever the
        /// anchor's depth.
        /// </summary>
        public Vector3 InPosition
        {
            get
            {
                return (Vector2)InTransform.position;
            }
        }

        public Transform InTransform { get; private set; }

        public Vector3 OutPosition
        {
            get
            {
                return (Vector2)OutTransform.position;
            }
        }

        public Transform OutTransform { get; private set; }

        public PlayerBlockingDirection EnterDirection
        {
            get
            {
                return m_EnterDirection;
            }
            set
            {
                m_EnterDirection = value;
            }
        }

        public PlayerBlockingDirection ExitDirection
        {
            get
            {
                return m_ExitDirection;
            }
            set
            {
                m_ExitDirection = value;
            }
        }

        public int ExitFrame
        {
            get
            {
                return m_ExitFrame;
            }
            set
            {
                m_ExitFrame = value;
            }
        }

        public int EarlyExitFrame
        {
            get
            {
                return m_EarlyExitFrame;
            }
            set
            {
                m_EarlyExitFrame = value;
            }
        }

        public void Awake()
        {
            Setup();
        }

        /// <summary>
        /// Editor default of -1, the same value FlowElement reports when there is no
        /// PlayerBlocking.
        /// </summary>
        public void Reset()
        {
            ExitFrame = -1;
        }

        /// <summary>
        /// Can be called again: anchors already present are found by name, so no duplicates are
        /// made.
        /// </summary>
        public void Setup()
        {
            InTransform = FindOrCreateTransform("PlayerIn");
            OutTransform = FindOrCreateTransform("PlayerOut");
        }

        /// <summary>
        /// The new anchor has an identity local pose, so it sits at this object's origin until
        /// moved.
        /// </summary>
        Transform CreateTransform(string name)
        {
            GameObject transformObject = new GameObject();
            transformObject.name = name;
            Transform transform = transformObject.GetComponent<Transform>();
            transform.parent = GetComponent<Transform>();
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            return transform;
        }

        Transform FindTransform(string name)
        {
            return GetComponent<Transform>().Find(name);
        }

        Transform FindOrCreateTransform(string name)
        {
            Transform transform = FindTransform(name);
            if (transform == null)
                transform = CreateTransform(name);
            return transform;
        }
    }
}
