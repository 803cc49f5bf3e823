/*
 * Stores two positions for an object, one as GamePosition and one as FlashPosition.
 */
using UnityEngine;

namespace App.Game
{
    public class LayoutHelper : MonoBehaviour
    {
        public Vector3 GamePosition;
        public Vector3 FlashPosition;
    }
}
