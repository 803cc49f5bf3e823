/*
 * Lets an object carry an optional BoosterMap and read it per frame. Without a map every frame is
 * empty and both booster positions are the zero vector.
 */
using UnityEngine;

namespace App.Game.Players
{
    public class BoosterMapper : MonoBehaviour
    {
        public BoosterMap BoosterMap;

        public bool IsEmpty(int frame)
        {
            return BoosterMap != null ? BoosterMap.IsEmpty(frame) : true;
        }

        public Vector3 LeftBoosterPosition(int frame)
        {
            return BoosterMap != null ? BoosterMap.LeftBoosterPosition(frame) : Vector3.zero;
        }

        public Vector3 RightBoosterPosition(int frame)
        {
            return BoosterMap != null ? BoosterMap.RightBoosterPosition(frame) : Vector3.zero;
        }
    }
}
