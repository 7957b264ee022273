/*
 * Defines club categories and a serializable per-club record of type, length and display names.
 */
using UnityEngine;
public enum ClubType
{
	Driver ,
	Rescue ,
	Iron ,
	Wedge ,
	Putter ,
	None,
}

[System.Serializable]
public class ClubData
{
	public ClubType type;
	public float length; //men定义电脑端common_x_man.obj的杆长,其余电脑端common_x.obj直接和程序同为0.99
	public string clubName;
	public string clubUIName;//用于界面tip中显示的clubName
    public string clubObjName;
}
