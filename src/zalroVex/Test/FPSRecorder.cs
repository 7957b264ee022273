/*
 * Turns the time between successive Record calls into frame-rate values, keeps a rolling list of
 * recent rates, and appends each interval with a rate to a text file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace zalroVex.Test
{
    public class FPSRecorder
    {
        private string filePath;
        public bool isStart = false;
        public DateTime lastTime;

        List<float> takeList = new List<float>();

        private int avglimitCount = 60;

        public FPSRecorder(string filename)
        {
            isStart = false;
            lastTime = DateTime.Now;
            filePath = filename;
            Debug.LogError("FPSRecorder :" + filename);
        }

        public void Record()
        {
            // The first call only starts timing and writes a zero interval, since there is no
            // earlier call to measure against.
            if (isStart == false)
            {
                isStart = true;
                lastTime = DateTime.Now;
                Add(0);
                return;
            }

            DateTime curTime = DateTime.Now;
            TimeSpan ts = curTime - lastTime;
            /// 记录当前时间
            lastTime = curTime;

            Add((float)ts.TotalSeconds);

        }

        public void Add(float time)
        {
            // The oldest rate is dropped before adding only once the list holds more than 60, so
            // the list settles at 61 entries.
            if(takeList.Count > avglimitCount)
            {
                takeList.RemoveAt(0);
            }

            var fps = 1 / time;
            takeList.Add(fps);
            /// 平均FPS
            float avgFps = fps;
            // Until 60 rates are collected, the written line carries the current rate instead of
            // the result of Extend.GetAVG over the list.
            if (takeList.Count >= avglimitCount)
            {
                avgFps = Extend.GetAVG(takeList.ToArray());
            }

            Write(time, avgFps);
        }

        private void Write(double time, double fps)
        {
            using (StreamWriter sw = new StreamWriter(new FileStream(filePath, FileMode.Append)))
            {
                string str = string.Format("{0}\tFPS:{1:f1}", time, fps);
                sw.WriteLine(str);
                sw.Close();
            }
        }
    }
}
