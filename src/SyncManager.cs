/*
 * Queues data uploads and drives each one through a small state machine on a half-second tick.
 * Callers add an item with AddSyncObject and get an integer key; the item waits in a pending list
 * until SyncManager's update promotes it into the active dictionary, whose size is capped by
 * upingCount. Each tick calls SyncObject.update, which starts the upload coroutine, then on
 * success runs the caller's callback and reports completion. Finished keys are removed a tick
 * later and their numbers recycled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Client.Utils;
using zalroVex.Data;
using UnityEngine;

/// <summary>
/// 同步对象
/// </summary>
public class SyncObject
{
    public int key;
    public SyncState state;
    public object content;
    public SyncDataType dataSourceType;
    public OnCallOver method;
    object args;
    public delegate IEnumerator OnCallOver(object args);
    public SyncObject(int key, SyncState state, SyncDataType _dataSourceType, object obj, OnCallOver method, object _args)
    {
        this.key = key;
        this.state = state;
        this.content = obj;
        this.method = method;
        this.args = _args;
        this.dataSourceType = _dataSourceType;
    }
    /// <summary>
    /// 更新发送状态
    /// </summary>
    public bool update()
    {
        // A new item starts its upload once; state moves to Uping so later ticks wait until
        // UpLoadData sets Uped or UpFail.
        if (state == SyncState.None)
        {
            Common.StartCoroutine(UpLoadData());
            state = SyncState.Uping;
        }
        else if (state == SyncState.Uped)
        {
            if (method != null) Common.StartCoroutine(method(args));
            if (dataSourceType == SyncDataType.SwingData)
            {
                HitConfigData hcd = (HitConfigData)content;
                Debug.LogError("上传成功：Swing data :" + hcd.swingVersion.id);
            }
            else if (dataSourceType == SyncDataType.ScreenData)
            {

            }
            // Returning true asks the manager to remove this item; failure also returns true but
            // skips the callback.
            return true;
        }
        else if (state == SyncState.UpFail)
        {
            if (dataSourceType == SyncDataType.SwingData)
            {
                HitConfigData hcd = (HitConfigData)content;
                Debug.LogError("上传失败：Swing data :" + hcd.swingVersion.id);
            }
            else if (dataSourceType == SyncDataType.ScreenData)
            {

            }
            return true;
        }
        else if (state == SyncState.Downed)
        {
            //下载成功
        }
        else if (state == SyncState.DonwFail)
        {
            //下载失败
        }
        // Uping, Downed and DonwFail all return false, so the item stays active.
        return false;
    }

    public IEnumerator UpLoadData()
    {
        CoroutineParam resultParam = new CoroutineParam();
        yield return WebAccessManager.Instance.UpLoadData(this, resultParam);
        // A result of -1 marks failure and any other number success; with no result the state
        // stays Uping and the item is never removed.
        if (resultParam.param != null)
        {
            int state = Convert.ToInt32(resultParam.param);
            if (state == -1)
                this.state = SyncState.UpFail;
            else
                this.state = SyncState.Uped;
        }
    }
}
/// <summary>
/// 同步管理
/// </summary>
public class SyncManager : Singleton<SyncManager>, UpdateComponent
{
    public static int synTotal = 1;
    /// <summary>
    /// Next never-used key; keys freed by removal wait in _freeTimeKey and are handed out first.
    /// </summary>
    private int _validKey = 0;
    public int upingCount = 1;
    private readonly object syncLock = new object();
    Dictionary<int, SyncObject> _upingList = new Dictionary<int, SyncObject>();
    List<SyncObject> _addUpList = new List<SyncObject>();
    List<int> _delupList = new List<int>();
    List<int> _freeTimeKey = new List<int>();
    public SyncManager()
    {
        Singleton<UpdateComponentManager>.Instance.addAlwayUpdateComponet(this, UPDATE_SPACE.HALF_SECOND);
    }
    ~SyncManager()
    {
        Singleton<UpdateComponentManager>.Instance.delUpdateComponent(this);
    }

    /// <summary>
    /// 主线程刷新
    /// </summary>
    public void update(float deltaTime, float fixedDeltaTime, float realDeltaTime)
    {
        // At most one pending item is promoted per tick, and only while fewer than upingCount are
        // active.
        if (_upingList.Count < upingCount && _addUpList.Count > 0)
        {
            SyncObject so = _addUpList[0];
            _upingList.Add(so.key, so);
            _addUpList.Remove(so);
        }


        // Removals queued on earlier ticks are applied before the active items are ticked, and
        // their keys go to the free list.
        for (int i = 0; i < _delupList.Count; i++)
        {
            if (_upingList.ContainsKey(_delupList[i]))
            {
                _upingList.Remove(_delupList[i]);
                _freeTimeKey.Add(_delupList[i]);
            }
        }
        _delupList.Clear();
        List<int> delKey = new List<int>();
        foreach (KeyValuePair<int, SyncObject> pair in _upingList)
        {
            int key = pair.Key;
            SyncObject obj = pair.Value;
            if (obj.update())
            {
                delKey.Add(key);
            }
        }
        // Finished keys are collected first because the dictionary cannot change while it is
        // enumerated, and RemoveSyncObject only queues them. With upingCount 1: an item finishes
        // on tick N, is removed on tick N+1, and the next pending item is promoted on tick N+2.
        for (int i = 0; i < delKey.Count; i++)
        {
            RemoveSyncObject(delKey[i]);
        }
    }
    private int GetFreeKey()
    {
        int key = -1;
        // The oldest freed key is reused first: after keys 0 and 1 are issued and 0 is removed,
        // the next two calls return 0 and then 2. A key kept after its item is removed can
        // therefore later name another item.
        if (_freeTimeKey.Count > 0)
        {
            key = _freeTimeKey[0];
            _freeTimeKey.RemoveAt(0);
        }
        if (key == -1) key = _validKey++;
        return key;
    }
    /// <summary>
    /// 加入同步队列
    /// </summary>
    /// <param name="configData"></param>
    /// <returns></returns>
    public int AddSyncObject(HitConfigData configData, SyncObject.OnCallOver method, object args)
    {
        int key = GetFreeKey();
        _addUpList.Add(new SyncObject(key, SyncState.None,SyncDataType.SwingData, configData, method, args));
        return key;

    }
    /// <summary>
    /// 加入同步队列
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public int AddSyncObject(object data, SyncDataType dataType , SyncObject.OnCallOver method, object args)
    {
        int key = GetFreeKey();
        _addUpList.Add(new SyncObject(key, SyncState.None, dataType, data, method, args));
        return key;

    }
    /// <summary>
    /// 移出同步队列
    /// </summary>
    /// <param name="Key"></param>
    public void RemoveSyncObject(int Key)
    {
        // Only active items can be removed; a key still in the pending list is ignored.
        if (_upingList.ContainsKey(Key))
            _delupList.Add(Key);
    }
    public SyncObject getSyncObject(int Key)
    {
        if (_upingList.ContainsKey(Key))
            return _upingList[Key];
        for (int i = 0; i < _addUpList.Count; i++)
            if (_addUpList[i].key == Key)
                return _addUpList[i];
        return null;
    }
    /// <summary>
    /// 清理上传中的同步数据
    /// </summary>
    public void clearAllSyncObject()
    {
        // Only queues the active keys for removal on the next tick; pending items stay queued, and
        // upload coroutines already started are not stopped here.
        foreach (KeyValuePair<int, SyncObject> pair in _upingList)
            RemoveSyncObject(pair.Key);

    }
}
