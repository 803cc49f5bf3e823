/*
 * A flow with no order: Advance never moves and always returns false, and Seek jumps straight to
 * any element the flow holds, leaving Next empty.
 */
namespace App.Game.Flows
{
	public class ConcurrentFlow : Flow 
	{
        public override bool Advance()
        {
            Next = null;
            return false; 
        }

        public override bool Seek(FlowElement element)
        {
            if (element != null && Elements.Contains(element))
            {
                Current = element;
                Next = null;

                return true; 
            }

            return false; 
        }

        public override void Rewind()
        {
            Current = null;
            Next = null;
        }
	}
}
