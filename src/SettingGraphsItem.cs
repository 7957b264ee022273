/*
 * Unity component that only stores a graph type id, editable in the Inspector.
 */
using UnityEngine;

public class SettingGraphsItem : MonoBehaviour {
    public int graphTypeId;
}
