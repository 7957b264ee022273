/*
 * Picks the impact frame after the recording ends. It looks for the peak of accSpeed magnitude on
 * skeleton entry 21 within a frame window. The node overload always returns true, and
 * StatePointCalcManager.End calls the list overload directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace zalroVex
{
    public class BatImpactPointCalcHandle : IPointCalcHandle
    {
        private float acc_max = 0;
        public static readonly float IMPACT_ACC_MAX_THRESHOLD = 4;

        public BatImpactPointCalcHandle(StatePointEnum _state)
        {
            this.pointState = _state;
        }
#pragma warning disable 0108

        public override bool CalcState(LinkedListNode<zalroVex.Data.HitData> _data)
#pragma warning restore 0108
        {
            return true;
        }

        /// <summary>
        /// Builds one value per list entry and zeros those outside the inclusive window, so array
        /// positions match list positions. It returns -1 when the peak is below
        /// IMPACT_ACC_MAX_THRESHOLD. Otherwise it takes the first index equal to the peak, walks on
        /// while values stay within 0.1 of it, and returns that position plus 2, capped at
        /// end_index.
        /// </summary>
        public int CalcState(List<zalroVex.Data.HitData> _datas, int start_index, int end_index)
        {
            List<float> vals = new List<float>();
            for (int i = 0; i < _datas.Count; i++)
            {
                if (i >= start_index && i <= end_index)
                {
                    vals.Add(_datas[i].skeletonsData[21].accSpeed.magnitude);
                }
                else
                {
                    vals.Add(0);
                }
            }

            float[] _accs = vals.ToArray();

            float acc_max = _accs.Max();

            Debug.Log("CalcState acc_max:" + acc_max + " MAX_THRESHOLD:" + IMPACT_ACC_MAX_THRESHOLD);


            int impact_index = -1;
            if (acc_max >= IMPACT_ACC_MAX_THRESHOLD)
            {
                impact_index = start_index + (end_index - start_index) / 2;
                for (int i = 0; i < _accs.Count(); i++)
                {
                    if (Math.Abs(_accs[i] - acc_max) < 0.0000001f)
                    {
                        // The postfix increment leaves i one past the first failing value.
                        // Example: 10=5.0, 11=4.95, 12=3.0 exits with i=13, so the method returns
                        // min(15, end_index). Reaching the array end leaves i at Length, and the
                        // cap keeps the result inside the window.
                        while (i < _accs.Length && acc_max - _accs[i++] < 0.1f)
                        {
                        }
                        impact_index = Math.Min(i + 2, end_index);
                        break;
                    }
                }
            }
            return impact_index;
        }
    }
}
