/*
 * Declares callback signatures for a dropdown item check change and a calendar date selection.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ALROVO
{
    public delegate void EDropDownChangeItemCallBack(int EDropDownID, int GropID, string key, bool IsCheck);
    public delegate void ECalendarCallBack(int wid, DateTime time, bool isChek, GameObject go);
}
