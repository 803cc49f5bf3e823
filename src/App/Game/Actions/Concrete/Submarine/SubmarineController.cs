/*
 * Trap that hides its linked seagull when it springs. When done, it makes the seagull rewind and
 * reappear; with no seagull set, it acts as a plain trap.
 */
using App.Game.Actions.Concrete.Seagull;

using App.Game.Actions.Traps;

using UnityEngine;

namespace App.Game.Actions.Concrete.Submarine
{
	public class SubmarineController : TrapController
	{
		public SeagullController SeagullController;
		
		public override void Done()
		{
			if (SeagullController)
			{
				SeagullController.EndSubmarine();
			}
			
			base.Done();
		}
		
		public override void Trap()
		{
			if (SeagullController)
			{
				SeagullController.BeginSubmarine();
			}
			
			base.Trap();
		}
	}
}
