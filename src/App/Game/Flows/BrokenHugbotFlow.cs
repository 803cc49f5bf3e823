/*
 * Steps through the flow's elements in name order using a queue. While Broken is false, each
 * Advance rewinds first, so Current always becomes the first element again. While Broken is true,
 * Advance moves through the queue one element at a time and returns false once it runs out.
 */
using System.Linq;
using System.Collections.Generic;

namespace App.Game.Flows
{
	public class BrokenHugbotFlow : Flow 
    {
        public bool Broken; 

        protected Queue<FlowElement> Queue { get; set; }

        protected FlowElement Dequeue()
        {
            return Queue.Count > 0 ? Queue.Dequeue() : null;
        }

        public override bool Advance()
        {
            if (Next != null && !Broken) 
            {
                // Rewinding rebuilds the queue, so Current becomes the first element and Next the
                // second.
                Rewind();
                Current = Next;
                Next = Dequeue();

                return true; 
            }

            if (Next != null && Broken)
            {
                Current = Next;
                Next = Dequeue();

                return true;
            }

            return false; 
        }

        public override bool Seek(FlowElement element)
        {
            Rewind();

            while (Advance()) 
            { 
                if (Current == element)
                {
                    return true; 
                }

                if (!Broken)
                {
                    break;
                }
            }

            return false; 
        }

        public override void Rewind()
        {
            Queue = new Queue<FlowElement>(Elements.ToArray());
            Current = null;
            Next = Dequeue();
        }
	}
}
