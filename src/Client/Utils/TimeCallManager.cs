using System.Collections;
using System.Collections.Generic;

namespace Client.Utils
{
    /// <summary>
    /// One-shot timers on game time, ticked through UpdateComponentManager. When a timer is due its
    /// callback runs as a coroutine on MainBehaviour with the parameter given to addTimeCall.
    /// </summary>
    public class TimeCallManager : UpdateComponent
    {
        public delegate IEnumerator TimeCallBack(object param);

        private class TimeCall
        {
            public float remain;
            public TimeCallBack callBack;
            public object param;
        }

        private static TimeCallManager _instance;
        private readonly Dictionary<int, TimeCall> calls = new Dictionary<int, TimeCall>();
        private int lastID = 0;

        public static TimeCallManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new TimeCallManager();
                Singleton<UpdateComponentManager>.Instance.addUpdateComponent(_instance, UPDATE_SPACE.NONE);
            }
            return _instance;
        }

        /// <summary>
        /// Returns the timer's id (from 1 up) for removeTimeCallBack.
        /// </summary>
        public int addTimeCall(float sec, TimeCallBack callBack, object param)
        {
            lastID++;
            calls.Add(lastID, new TimeCall { remain = sec, callBack = callBack, param = param });
            return lastID;
        }

        public void removeTimeCallBack(int id)
        {
            calls.Remove(id);
        }

        public void update(float deltaTime, float fixedDeltaTime, float realDeltaTime)
        {
            List<int> due = null;
            foreach (var pair in calls)
            {
                pair.Value.remain -= deltaTime;
                if (pair.Value.remain <= 0)
                {
                    if (due == null)
                    {
                        due = new List<int>();
                    }
                    due.Add(pair.Key);
                }
            }
            if (due == null)
            {
                return;
            }
            foreach (int id in due)
            {
                TimeCall call;
                // A callback run earlier in this loop may already have removed a later timer.
                if (calls.TryGetValue(id, out call))
                {
                    calls.Remove(id);
                    if (call.callBack != null)
                    {
                        Common.StartCoroutine(call.callBack(call.param));
                    }
                }
            }
        }
    }
}
