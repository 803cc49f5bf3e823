/*
 * Walks the flow's elements once, in name order, through a queue that Rewind rebuilds. Current is
 * the element in play and Next is the one Advance will move to; Next is null once the queue is
 * empty. Seek replays from the start until it reaches the element and returns false if it never
 * does.
 */
using System.Linq;
using System.Collections.Generic;

namespace App.Game.Flows
{
    public class FixedFlow : Flow
    {
        protected Queue<FlowElement> Queue { get; set; }

        protected FlowElement Dequeue()
        {
            return Queue.Count > 0 ? Queue.Dequeue() : null;
        }

        public override bool Advance()
        {
            if (Next != null)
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
