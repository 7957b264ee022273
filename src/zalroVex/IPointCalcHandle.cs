/*
 * Base for per-point detectors. pointState is the point a handle reports, and the default
 * CalcState never fires.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zalroVex
{
    public class IPointCalcHandle
    {
        public StatePointEnum pointState { get; set; }
        public IPointCalcHandle()
        {
        }
        public virtual bool CalcState(LinkedListNode<zalroVex.Data.HitData> _data)
        {
            return false;
        }
    }
}
