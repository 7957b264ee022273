/*
 * Polls the machine's local addresses on a background thread and reports count changes from the
 * main update loop. Start registers the component with the update manager and launches the worker.
 * While thread_enable is set, the worker refills the shared list under lockobject every sleepTime
 * milliseconds. update compares the latest count with the one last seen and, on a difference,
 * hands IPChangeMethod a copy of the list. CurrentIPList copies under the same lock, so readers
 * never get the list halfway through a refill.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.Utils;
using System.Threading;

namespace zalroVex
{
    /// <summary>
    /// 同步线程管理类
    /// </summary>
    public class UtilityThreadManager : MonoSingleton<UtilityThreadManager>, UpdateComponent
    {
        public delegate void IPChangeCallBack(List<string> ipList);

        public IPChangeCallBack IPChangeMethod;

        object lockobject = new object();
        private bool _isRun = false;
        private Thread _thread = null;
        private int sleepTime = 2000;

        public bool thread_enable = false;

        // 当前IP数量
        private int currentIPCount;
        // 检查IP数量
        private int lastCheckIPCount;
        // IP列表
        private List<string> currentAllIP = new List<string>();

        public List<string> CurrentIPList
        {
            get
            {
                lock (lockobject)
                {
                    return new List<string>(currentAllIP);
                }
            }
        }

        public UtilityThreadManager()
        {

        }

        // Use this for initialization
        void Start ()
        {
            Singleton<UpdateComponentManager>.Instance.addUpdateComponent (this,UPDATE_SPACE.NONE);

            if (_thread == null)
            {
                _thread = new Thread(handle);
                _isRun = true;
                _thread.Start();
            }

            sleepTime = 500;
            thread_enable = true;
        }

        private void OnDestroy()
        {
            // Clearing _isRun ends the loop at its next check (Thread.Abort throws on .NET).
            _isRun = false;
            if (_thread != null)
            {
                // Join blocks until the worker wakes from its current sleep and sees _isRun
                // cleared, up to sleepTime milliseconds.
                _thread.Join();
            }
        }


        void handle()
        {
            while (_isRun)
            {
                if (thread_enable)
                {

                    //在线程中执行的函数
                    lock (lockobject)//线程锁 保证线程访问变量的安全性
                    {
                        UtilityCommon.getLocalIP(ref currentAllIP);
                        currentIPCount = currentAllIP.Count;
                    }
                }

                Thread.Sleep(sleepTime);
            }
        }

        public void update(float deltaTime, float fixedDeltaTime, float realDeltaTime)
        {
            // Only the count is compared, so replacing one address with another while the count
            // stays the same raises no callback.
            if (currentIPCount != lastCheckIPCount)
            {
                lastCheckIPCount = currentIPCount;
                if (IPChangeMethod != null)
                {
                    // Passes a copy of the list taken under the lock.
                    List<string> ipCopy;
                    lock (lockobject)
                    {
                        ipCopy = new List<string>(currentAllIP);
                    }
                    IPChangeMethod(ipCopy);
                }
            }
        }
    }

}
