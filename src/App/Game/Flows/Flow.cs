/*
 * Base for element sequences. On Awake it gathers every FlowElement on this object and below it,
 * inactive ones included, sorts them by name and calls Rewind, so a subclass's Rewind must work at
 * that point. Subclasses decide how Advance, Seek and Rewind move Current and Next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Game.Flows
{
    public abstract class Flow : MonoBehaviour
    {
        public List<FlowElement> Elements { get; set; }
        public FlowElement Current { get; set; }
        public FlowElement Next { get; set; } 

        #region Public methods

        /// <summary>
        /// Restarts the sequence only when it has no next element left.
        /// </summary>
        public virtual void RewindUnlessNextExists()
        {
            if (Next == null)
            {
                Rewind();
            }
        }
        
        public abstract bool Advance();
        public abstract bool Seek(FlowElement element);
        public abstract void Rewind();
        
        public virtual void Awake() 
        {
            Elements = new List<FlowElement>(GetComponentsInChildren<FlowElement>(true));
            Elements.Sort((FlowElement element, FlowElement other) => { return element.name.CompareTo(other.name); });            
            Rewind();
        }
        
        #endregion        
    }
}
