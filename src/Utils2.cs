/*
 * Runs one scale or move tween at a time on a game object, launches a Windows on-screen keyboard
 * and attaches click handlers. The scale and move methods build AnimationCurves keyed on absolute
 * Time.time, Update samples them every frame, and a method started by Invoke ends the tween.
 * currentAnimationObj acts as a shared lock: while it is set, any new scale or move call returns
 * without doing anything. The keyboard methods store the detected OS version in systemNo, so the
 * check only runs while it is still None.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using Client.Utils;
using Process = System.Diagnostics.Process;


 public class Utils2 : MonoSingleton<Utils2>
{
    /// <summary>
    /// None means the OS has not been checked yet; the keyboard methods fill it on their first
    /// call.
    /// </summary>
    public enum SystemNo
    {
        None,
        Win7,
        Win8
    }

    /// <summary>
    /// Curves run from the start Time.time to the start time plus the duration. Update samples them
    /// with the current Time.time, so no elapsed-time counter is kept. The move tween uses only
    /// anx.
    /// </summary>
    AnimationCurve anx;
    AnimationCurve any;
    AnimationCurve anz;
    GameObject currentAnimationObj;
    #region scale
    public bool isRunAnimation_move;
    bool isRunAnimation ;
    bool showState;
    bool isDestory;
    #endregion

    void Update()
    {
        if (isRunAnimation)
        {
            // All three axes get the same easing. For example, time1 0.5 started at Time.time 10
            // gives scale 0 at 10 and scale 1 at 10.5.
            currentAnimationObj.transform.localScale = new Vector3(anx.Evaluate(Time.time), any.Evaluate(Time.time), anz.Evaluate(Time.time));
        }
        if (isRunAnimation_move)
        {
            // Only x is driven. y and z are read again each frame, so other changes to them are
            // kept.
            currentAnimationObj.transform.localPosition = new Vector3(anx.Evaluate(Time.time), currentAnimationObj.transform.localPosition.y, currentAnimationObj.transform.localPosition.z);
        }
    }

    public void AnimationScaleADD(GameObject obj, float time1,bool isDestory)
    {
        this.isDestory = isDestory;
        if (currentAnimationObj != null)
        {
            return;
        }
        anx = AnimationCurve.EaseInOut(Time.time, 0, Time.time + time1, 1);
        any = AnimationCurve.EaseInOut(Time.time, 0, Time.time + time1, 1);
        anz = AnimationCurve.EaseInOut(Time.time, 0, Time.time + time1, 1);
        // It always grows, so it ends shown.
        showState = true;
        // The object is activated before the tween so it is visible while it grows.
        obj.SetActive(true);
        currentAnimationObj = obj;
        isRunAnimation = true;
        // The finishing method fires 0.01 s after the curve's last key.
        Invoke("cancleAnimation", time1 + 0.01f);
    }
    public void AnimationScale(GameObject obj, float time1, bool isDestory)
    {
        this.isDestory = isDestory;
        if (currentAnimationObj != null)
        {
            return;
        }
        // A hidden object grows from 0 to 1 and a visible one shrinks from 1 to 0. It is active
        // while it animates, and a shrunk one that is not destroyed is hidden at the end.
        if (!obj.activeInHierarchy)
        {
            anx = AnimationCurve.EaseInOut(Time.time, 0, Time.time + time1, 1);
            any = AnimationCurve.EaseInOut(Time.time, 0, Time.time + time1, 1);
            anz = AnimationCurve.EaseInOut(Time.time, 0, Time.time + time1, 1);

        }
        else
            if (obj.activeInHierarchy)
        {
            anx = AnimationCurve.EaseInOut(Time.time, 1, Time.time + time1, 0);
            any = AnimationCurve.EaseInOut(Time.time, 1, Time.time + time1, 0);
            anz = AnimationCurve.EaseInOut(Time.time, 1, Time.time + time1, 0);
        }
        showState = !obj.activeInHierarchy;
        obj.SetActive(true);
        currentAnimationObj = obj;
        isRunAnimation = true;
        Invoke("cancleAnimation", time1 + 0.01f);
    }

    /// <summary>
    /// Ends a scale tween. With isDestory set, the object is destroyed. Otherwise it is set to
    /// showState and the lock is released. The final scale is whatever Update last sampled.
    /// </summary>
    void cancleAnimation()
    {
        CancelInvoke("cancleAnimation");
        isRunAnimation = false;
        if (isDestory)
        {
            Destroy(currentAnimationObj);
        }
        else
        {
            currentAnimationObj.SetActive(showState);
            currentAnimationObj = null;
        }
    }

    public void AnimationMove(GameObject obj, float during, float axFrom, float anxTo, Action ac)
    {
        if (currentAnimationObj != null)
        {
            return;
        }
        currentAnimationObj = obj;
        anx = AnimationCurve.EaseInOut(Time.time, axFrom, Time.time + during, anxTo);
        isRunAnimation_move = true;
        Invoke("cancelAnimation_AnimationMove", during);

        // The end position is stored so the finishing method can snap to exactly anxTo, on
        // whatever frame the timer lands.
        tempPos = new Vector3(anxTo, obj.transform.localPosition.y, obj.transform.localPosition.z);

        action = ac;
    }

    public Vector3 tempPos = Vector3.zero;



    public void AnimationMove(GameObject obj, float during, float axFrom, float anxTo)
    {
        if (currentAnimationObj != null)
        {
            return;
        }
        currentAnimationObj = obj;
        anx = AnimationCurve.EaseInOut(Time.time, axFrom, Time.time + during, anxTo);
        isRunAnimation_move = true;
        Invoke("cancelAnimation_AnimationMove", during);
        tempPos = new Vector3(anxTo, obj.transform.localPosition.y, obj.transform.localPosition.z);
    }

    void cancelAnimation_AnimationMove()
    {
        CancelInvoke("cancelAinmation");
        currentAnimationObj.transform.localPosition = tempPos;
        isRunAnimation_move = false;
        anx = null;
        currentAnimationObj = null;
        tempPos = Vector3.zero;

        // The callback runs after currentAnimationObj and the curve have been cleared.
        if (action != null)
        {
            action();
        }
        action = null;
    }


    public Action action;


    public SystemNo systemNo = SystemNo.None;
    public   void CallKeyBoard()
    {
        if (systemNo == SystemNo.None)
        {
            Version verOfmy = System.Environment.OSVersion.Version;
            // Versions at or above 6.2 count as Win8, so 6.1 gives Win7 and 10.0 gives Win8. The
            // result is kept in systemNo for later calls.
            Version win8 = new Version("6.2");
            if (verOfmy.CompareTo(win8) >= 0)
            {
                systemNo = SystemNo.Win8;
            }
            else
            {
                systemNo = SystemNo.Win7;
            }
        }
        // On Win7 this method starts nothing, while CallKeyBoardNew opens osk.exe in that case.
        if (systemNo == SystemNo.Win8)
        {
            Process.Start(@"C:\Program Files\Common Files\microsoft shared\ink\TabTip.exe");

        }
    }
    public void testVerson()
    {
        // Unlike the check in the keyboard methods, this always overwrites systemNo, even when it
        // is already set.
        Version verOfmy = System.Environment.OSVersion.Version;
        Version win8 = new Version("6.2");
        if (verOfmy.CompareTo(win8) >= 0)
        {
            systemNo = SystemNo.Win8;
        }
        else
        {
            systemNo = SystemNo.Win7;
        }
    }

    public  void CallKeyBoardNew()
    {
        if (systemNo == SystemNo.None)
        {
            testVerson();
        }

        if (systemNo == SystemNo.Win8)
        {
            Process.Start(@"C:\Program Files\Common Files\microsoft shared\ink\TabTip.exe");
        }
        else if(systemNo==SystemNo.Win7)
        {
            Process.Start(@"C:\WINDOWS\system32\osk.exe");
        }
    }


    public void AddBtnEvent(GameObject go, Action<BaseEventData> ac)
    {
        EventTrigger trigger = go.gameObject.GetComponent<EventTrigger>();

        if (trigger == null)
        {
            trigger = go.gameObject.AddComponent<EventTrigger>();
        }
        // The triggers list is replaced, so any entries already on the EventTrigger are dropped
        // and only this PointerClick entry remains.
        trigger.triggers = new List<EventTrigger.Entry>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback = new EventTrigger.TriggerEvent();
        // The Action is wrapped in a UnityAction because TriggerEvent listeners must be of that
        // type.
        UnityEngine.Events.UnityAction<BaseEventData> calback = new UnityEngine.Events.UnityAction<BaseEventData>(ac);
        entry.callback.AddListener(calback);
        trigger.triggers.Add(entry);
    }

}
