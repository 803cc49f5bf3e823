/*
 * Reports whether this object's renderer is visible to any camera, which in the editor includes
 * the scene view.
 */
using UnityEngine;

namespace App.Game.Actions.Concrete.Toys
{
	public class ToyAnchor : MonoBehaviour
	{
		public bool IsVisible
		{
			get
			{
				return GetComponent<Renderer>().isVisible;
			}
		}
	}
}
