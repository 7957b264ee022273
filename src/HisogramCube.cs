/*
 * Draws one histogram bar as a stack of box segments and grows it to show a value. init places
 * five boxes end to end from origin, each height tall, and alternates the two materials of a
 * colour pair chosen by index. It also splits the min–max range into YtitleCount equal steps.
 * UpdateProgress then maps a value to a step and lets SetBoxVis show the boxes up to that step at
 * full height. It then shrinks that step's own box to the fraction reached. init must run before
 * UpdateProgress, since UpdateProgress reads YValueArray, scale and height.
 */
using UnityEngine;
using zalroVex.Utls;

public class HisogramCube : MonoBehaviour
{
    /// <summary>
    /// Segment boxes, one per Y step; init sets five of them, so box must hold at least five
    /// entries and YtitleCount should not exceed its length.
    /// </summary>
    public Transform[] box;

    public float height;
    public Vector3 origin;

    public float maxyValue;
    public float minyValue;
    public int YtitleCount;
    public float[] YValueArray;
    public float scale;//缩放比

    /// <summary>
    /// Each titleNMat holds two materials that init colours identically and alternates between
    /// stacked boxes; because their color is set directly and they are assigned as sharedMaterial,
    /// every renderer using these material assets changes colour too.
    /// </summary>
    public Material[] title1Mat = new Material[2];
    public Material[] title2Mat = new Material[2];
    public Material[] title3Mat = new Material[2];
    public Material[] title4Mat = new Material[2];
    public Material[] title5Mat = new Material[2];
    public Material[] title6Mat = new Material[2];
    public Material[] title7Mat = new Material[2];
    public Material[] title8Mat = new Material[2];
    public Material[] title9Mat = new Material[2];
    public Material[] title10Mat = new Material[2];
    public Material[] title11Mat = new Material[2];
    public Material[] title12Mat = new Material[2];
    public Material[] title13Mat = new Material[2];

    /// <summary>
    /// index picks the colour pair and must be 0 to 12; any other value leaves materiasls null, and
    /// the first sharedMaterial assignment below throws a NullReferenceException.
    /// </summary>
    public void init( int index,float _height, Vector3 position,float _scale, float _min,float _max,int _ycount)
    {
        origin = position;
        height = _height;
        scale = _scale;
        minyValue = _min;
        maxyValue = _max;
        YtitleCount = _ycount;
        // Rebuilt here so the boundaries match the min, max and step count just stored.
        YValueArray = GetYvalueArray();
        Material[] materiasls = null;
        if (index == 0)
        {
            title1Mat[0].color = Utils.HexToColor(0xEA382FFF);
            title1Mat[1].color = Utils.HexToColor(0xEA382FFF);
            materiasls = title1Mat;
        }
        else if (index == 1)
        {
            title2Mat[0].color = Utils.HexToColor(0x579C47FF);
            title2Mat[1].color = Utils.HexToColor(0x579C47FF);
            materiasls = title2Mat;
        }
        else if (index == 2)
        {
            title3Mat[0].color = Utils.HexToColor(0x00AEDBFF);
            title3Mat[1].color = Utils.HexToColor(0x00AEDBFF);
            materiasls = title3Mat;
        }
        else if (index == 3)
        {
            title4Mat[0].color = Utils.HexToColor(0xFFFF61FF);
            title4Mat[1].color = Utils.HexToColor(0xFFFF61FF);
            materiasls = title4Mat;
        }
        else if (index == 4)
        {
            title5Mat[0].color = Utils.HexToColor(0x9D09DBFF);
            title5Mat[1].color = Utils.HexToColor(0x9D09DBFF);
            materiasls = title5Mat;
        }
        else if (index == 5)
        {
            title6Mat[0].color = Utils.HexToColor(0xFF6700FF);
            title6Mat[1].color = Utils.HexToColor(0xFF6700FF);
            materiasls = title6Mat;
        }
        else if (index == 6)
        {
            title7Mat[0].color = Utils.HexToColor(0x7FD87EFF);
            title7Mat[1].color = Utils.HexToColor(0x7FD87EFF);
            materiasls = title7Mat;
        }
        else if (index == 7)
        {
            title8Mat[0].color = Utils.HexToColor( 0xEDDA1FFF);
            title8Mat[1].color = Utils.HexToColor( 0xEDDA1FFF);
            materiasls = title8Mat;
        }
        else if( index == 8)
        {
            title9Mat[0].color = Utils.HexToColor( 0xF79AC9FF);
            title9Mat[1].color = Utils.HexToColor( 0xF79AC9FF);
            materiasls = title9Mat;
        }
        else if(index == 9)
        {
            title10Mat[0].color = Utils.HexToColor(0xFF15FDFF);
            title10Mat[1].color = Utils.HexToColor(0xFF15FDFF);
            materiasls = title10Mat;
        }
        else if(index ==10 )
        {
            title11Mat[0].color = Utils.HexToColor(0x5F7A35FF);
            title11Mat[1].color = Utils.HexToColor(0x5F7A35FF);
            materiasls = title11Mat;
        }
        else if(index == 11)
        {
            title12Mat[0].color = Utils.HexToColor(0xD17C45FF);
            title12Mat[1].color = Utils.HexToColor(0xD17C45FF);
            materiasls = title12Mat;
        }
        else if(index==12)
        {
            title13Mat[0].color = Utils.HexToColor(0x0484A3FF);
            title13Mat[1].color = Utils.HexToColor(0x0484A3FF);
            materiasls = title13Mat;
        }
        // Box k sits at origin plus k*height, so with height 2 the five boxes sit at y offsets 0,
        // 2, 4, 6 and 8, using materials 0, 1, 0, 1, 0.
        box[0].localPosition = origin;
        box[0].localScale = new Vector3( scale, height, scale );
        box[0].gameObject.GetComponent<Renderer>().sharedMaterial = materiasls[0];

        box[1].localPosition = origin + new Vector3( 0, height, 0 );
        box[1].localScale = new Vector3( scale, height, scale );
        box[1].gameObject.GetComponent<Renderer>().sharedMaterial = materiasls[1];

        box[2].localPosition = origin + new Vector3( 0, height * 2, 0 );
        box[2].localScale = new Vector3( scale, height, scale );
        box[2].gameObject.GetComponent<Renderer>().sharedMaterial = materiasls[0];

        box[3].localPosition = origin + new Vector3( 0, height * 3, 0 );
        box[3].localScale = new Vector3( scale, height, scale );
        box[3].gameObject.GetComponent<Renderer>().sharedMaterial = materiasls[1];

        box[4].localPosition = origin + new Vector3( 0, height * 4, 0 );
        box[4].localScale = new Vector3( scale, height, scale );
        box[4].gameObject.GetComponent<Renderer>().sharedMaterial = materiasls[0];
    }



    /// <summary>
    /// 获取等分数组
    /// </summary>
    /// <returns></returns>
    public float[] GetYvalueArray()
    {
        // Returns YtitleCount+1 evenly spaced boundaries from min to max inclusive; for min 0, max
        // 100 and YtitleCount 5 it is 0, 20, 40, 60, 80, 100. YtitleCount must be positive.
        float[] yValue = new float[YtitleCount + 1];
        var max = maxyValue;
        var min = minyValue;
        var lenth = (max - min) / YtitleCount;
        for (int i = 0; i <= YtitleCount; i++)
        {
            var value = min + lenth * i;
            yValue[i] = value;
        }
        return yValue;
    }

    /// <summary>
    /// 获取对应值坐标的序号
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public int GetYValueIndex(float value)
    {
        // Finds the half-open step [YValueArray[i], YValueArray[i+1]) that holds value; with
        // boundaries 0 to 100 in steps of 20, 45 gives 2. The inner check keeps i+1 in range.
        // Values below the minimum, or at or above the maximum, match no step and fall through to
        // 0.
        for (int i = 0; i < YValueArray.Length; i++)
        {
            if(i<YValueArray.Length-1)
            {
                var beginValue = YValueArray[i];
                var endValue = YValueArray[i + 1];
                if(value>= beginValue&& value< endValue)
                {
                    return i;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 设置进度
    /// </summary>
    /// <param name="value"></param>
    public void UpdateProgress( float value)
    {
        // The maximum itself matches no half-open step, so values at or above it go straight to
        // the last step, YtitleCount-1, and are clamped. Trace: min 0, max 100, YtitleCount 5,
        // height 1 and value 45 give step 2, beginY 40, levelValue 20 and yOffset 0.25.
        var valueIndex = value >= maxyValue ? YtitleCount - 1 : GetYValueIndex(value);
        value = Mathf.Min(value, maxyValue);
        var beginY = YValueArray[valueIndex];
        var levelValue = (maxyValue - minyValue) / YtitleCount;
        var yOffset = ( value - beginY ) / levelValue * height;
        
        // SetBoxVis runs first so the target box is active before its Y scale is set to the
        // partial height.
        SetBoxVis( valueIndex );
        box[valueIndex].localScale = new Vector3(scale,yOffset,scale);
    }



    /// <summary>
    /// 设置柱体显隐
    /// </summary>
    /// <param name="index"></param>
    public void SetBoxVis(int index)
    {
        // Boxes up to index are shown, and those strictly below it are restored to full height in
        // case a higher earlier value shrank them; boxes above index are hidden. The activeSelf
        // checks skip redundant SetActive calls.
        for (int i = 0; i < box.Length; i++)
        {
            if (i <= index)
            {
                if (box[i].gameObject.activeSelf == false)
                {
                    box[i].gameObject.SetActive(true);
                }
                if (i != index)
                {
                    box[i].gameObject.transform.localScale = new Vector3( scale, height, scale );
                }
            }
            else
            {
                if (box[i].gameObject.activeSelf == true)
                {
                    box[i].gameObject.SetActive(false);
                }
            }

        }
    }
}
