/*
 * Plays the elements of a flow in a shuffled order, one full pass at a time. GetRandomizedList
 * shuffles a copy of Elements; Seek and Rewind fill Queue from it and set Current and Next, and
 * Advance then moves Next into Current and pulls the following element from Queue. Queue must have
 * been filled by Seek or Rewind before Advance or Dequeue is used.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace App.Game.Flows
{
    public class RandomFlow : Flow
    {
        protected Queue<FlowElement> Queue { get; set; }

        /// <summary>
        /// Returns null once the pass is used up, which is how Next signals the end.
        /// </summary>
        protected FlowElement Dequeue()
        {
            return Queue.Count > 0 ? Queue.Dequeue() : null;
        }

        /// <summary>
        /// Fisher–Yates shuffle on a copy. With 3 elements: length 3→2 swaps slot 2 with a random
        /// slot in 0..2, then 2→1 swaps slot 1 with a slot in 0..1, and the loop stops since slot 0
        /// is then fixed.
        /// </summary>
        protected List<FlowElement> GetRandomizedList()
        {
            List<FlowElement> randomizedList = new List<FlowElement>(Elements.ToArray());
            System.Random random = new System.Random();
            int length = randomizedList.Count;
            int index = 0;
            while (length > 1)
            {
                length--;
                index = random.Next(length + 1);
                FlowElement element = randomizedList[index];
                randomizedList[index] = randomizedList[length];
                randomizedList[length] = element;
            }
            return randomizedList;
        }

        /// <summary>
        /// Returns false at the end of the pass, leaving Current unchanged; Rewind starts a new
        /// one.
        /// </summary>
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

        /// <summary>
        /// The sought element becomes Current and the remaining elements are shuffled behind it, so
        /// it is not played again in this pass; an unknown or null element changes nothing.
        /// </summary>
        public override bool Seek(FlowElement element)
        {
            if (element != null && Elements.Contains(element))
            {
                List<FlowElement> randomizedList = GetRandomizedList();
                randomizedList.Remove(element);
                Queue = new Queue<FlowElement>(randomizedList.ToArray());
                Current = element;
                Next = Dequeue();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the previous Current to the end of the new order so the next pass does not open
        /// with the element just played. Current is cleared, so the first Advance makes the first
        /// queued element current.
        /// </summary>
        public override void Rewind()
        {
            List<FlowElement> randomizedList = GetRandomizedList();
            if (Current != null && randomizedList.Contains(Current))
            {
                randomizedList.Remove(Current);
                randomizedList.Add(Current);
            }
            Queue = new Queue<FlowElement>(randomizedList.ToArray());
            Current = null;
            Next = Dequeue();
        }
    }
}
