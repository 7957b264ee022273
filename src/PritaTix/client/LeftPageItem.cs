/*
 * Holds one entry of a left-side page list: its page type, a title looked up from that type when
 * it is built, the UI widgets bound to it, and a comment string that starts empty. Callers find an
 * entry by type and switch its background highlight on or off.
 */
using System.Collections.Generic;
using System.Collections.Generic;
using ALROVO;
using UnityEngine.UI;
using UnityEngine;
using zalroVex.UI.Pad;

namespace PritaTix.client
{
    public class LeftPageItem
    {
        public int pageNum;
        public EToggleB tog;
        public string title;
        public Image imgBg;
        public EToggleB togCheck;

        public CreatePDFPageEnum pageType;

        public string comment = string.Empty;

        public LeftPageItem(CreatePDFPageEnum type)
        {
            pageType = type;
            title = SnapShotPDFController.getTitle(type);
        }


        public void setItemHightLight(bool isHightLight)
        {
            if (!imgBg)
            {
                return;
            }
            // Both colours share the same RGB, so the highlight only switches alpha between 1
            // (opaque) and 0 (fully transparent).
            imgBg.color = isHightLight ? new Color(31f / 255f, 181f / 255f, 172f / 255f, 1f) : new Color(31f / 255f, 181f / 255f, 172f / 255f, 0f);
        }


        /// <summary>
        /// Linear search that returns the first entry whose pageType matches, or null when none
        /// does.
        /// </summary>
        public static LeftPageItem GetPageItemByType(List<LeftPageItem> list, CreatePDFPageEnum type)
        {
            for(int i = 0; i < list.Count; i ++)
            {
                if (list[i].pageType == type)
                {
                    return list[i];
                }
            }

            return null;
        }


    }

}
