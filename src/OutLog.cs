/*
 * Captures Unity log messages into a static queue and appends them to a UTF-8 text file once per
 * frame. Awake chooses the output path by platform and subscribes HandleLog to
 * Application.logMessageReceived. HandleLog only queues text, and Update drains the queue into the
 * file. Both lists are static, so every instance shares one queue.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
public class OutLog:MonoBehaviour
{
    static List<string> mLines = new List<string>();
    static List<string> mWriteTxt = new List<string>();
    private string outpath;
    private string _privateDataPath = string.Empty;
    void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            _privateDataPath = string.Format("/mnt/sdcard/{0}", "mysp");
            outpath = this._privateDataPath + "/outLog2.txt";
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            outpath = Application.dataPath + "/outLog2.txt";
        }

        if (File.Exists(outpath))
        {
        }

        // The handler is subscribed before the Debug.Log below, so that startup line is itself
        // queued and written.
        Application.logMessageReceived += HandleLog;
        Debug.Log("outpath:" + outpath+"------------------------------------------------------------------------"+DateTime.Now.ToString());
    }
    
    void Update () 
    {
        if(mWriteTxt.Count > 0)
        {
            // Iterating a snapshot lets the loop remove entries from mWriteTxt without breaking
            // enumeration.
            string[] temp = mWriteTxt.ToArray();
            foreach(string txt in temp)
            {
                using (StreamWriter outsw = new StreamWriter (outpath,true,System.Text.Encoding.UTF8)) 
                {
                    outsw.WriteLine (txt);
                }
                mWriteTxt.Remove(txt);
            }
        }
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // On platforms other than Android and the macOS player, outpath is never set, so every
        // message is dropped here.
        if (string.IsNullOrEmpty(outpath))
        {
            return;
        }
        // Only the message text is kept. The trailing "\r\n" plus WriteLine leaves an empty line
        // after each entry.
        mWriteTxt.Add(logString +"\r\n");
    }
}
