/*
 * Maps a gauge value to the name of the band it falls in, using the left, center and right ranges
 * of a gauge table entry. The symbol variant also truncates the value to an integer and appends
 * its magnitude and unit symbol.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.Utls
{
	public  class UIUtils
	{
		public UIUtils ()
		{
		}


		/// <summary>
		/// 根据状态值设置文本
		/// </summary>
		public static string ScreenValueRangeStr (float value, MT_Data_TestGaugeIndex gaugeTabData)
		{
			string str = string.Empty;

			// Values below LeftRange[1] are left, values inside CenterRange inclusive are center,
			// and everything else is right.
			if (value < gaugeTabData.LeftRange [1])
			{
				str = gaugeTabData.ChangeLeftName;
			}
			else if (value >= gaugeTabData.CenterRange [0] && value <= gaugeTabData.CenterRange [1])
			{
				str = gaugeTabData.CenterName;
			}
			else
			{
				str = gaugeTabData.ChangeRightName;
			}
			return str;
		}
			
		/// <summary>
		/// 根据状态值设置图标
		/// </summary>
		public static string ScreenValueSymbol (float value, MT_Data_TestGaugeIndex gaugeTabData)
		{
			string str = string.Empty;
			// Truncates toward zero, so -3.7 becomes -3 before the range checks and prints as 3.
			value = (int)value; //整数。。。
			if (value < gaugeTabData.LeftRange [1])
			{
				str = gaugeTabData.ChangeLeftName;
			}
			else if (value >= gaugeTabData.CenterRange [0] && value <= gaugeTabData.CenterRange [1])
			{
				str = gaugeTabData.CenterName;
			}
			else
			{
				str = gaugeTabData.ChangeRightName;
			}
			return str + Mathf.Abs (value).ToString ("0") + gaugeTabData.Unitsymbol;
		}
	}
}
