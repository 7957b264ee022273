/*
 * Stretches the club shaft along its local Y axis to match the length in ClubInfo; a null ClubInfo
 * leaves the scale unchanged.
 */
using zalroVex.Data;
using UnityEngine;
using zalroVex.Utls;

//unity 中球杆的类，所有的处理数据相关的都再这处理，不用其他地方再写
//根据原有数据做处理，替换处理就可以了（实际数据替换原始数据）
public class PlayerClub : MonoBehaviour
{
    public ClubModeEnum clubModeType;
    public Transform grip;
    public Transform head;
    public Transform shaft;

    public void Start()
    {
        
    }
    /// <summary>
    /// 扩展球杆（旧的好的方法）
    /// </summary>
    /// <param name="_info"></param>
    public void SetScale(ClubInfo _info)
    {
        if (_info != null)
        {
            bool isOldShaftStrech = true;
            if (isOldShaftStrech)
            {
                // Inches times 2.54 gives centimetres, over 90; a 45-inch club gives 114.3 / 90 =
                // 1.27.
                float shaftScale = _info.clubLength * 2.54f / 90;
                shaft.localScale = new Vector3(1, shaftScale, 1);
            }
            else
            {
                float val = zalroVex.Utls.Utils.GetInchToMetriLenght(_info.clubLength);
                float val2 = val / 1.1f;
                shaft.localScale = new Vector3(1, val2, 1);
            }
        }
    }
}
