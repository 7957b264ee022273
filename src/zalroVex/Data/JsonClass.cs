/*
 * Defines the JSON round-trip for swing grade records. Each SwingGradeObject maps its three
 * strings to the keys name, value and unit. SwingGrade wraps a list of them under "gradeList",
 * serializing every element in order and rebuilding each one from the list it reads back.
 */
using System.Collections.Generic;
using System.Linq;
using Client.MiniJson.Extension;
using zalroVex;

namespace zalroVex.Data 
{
    /// <summary>
    /// 挥杆等级结构：A,B,C,D,E,F
    /// </summary>
    public class SwingGradeObject : Json_BasicInfo
    {
        public string name = string.Empty;
        public string value = string.Empty;
        public string unit = string.Empty;

        /// <summary>
        /// Field initializers run before this body, so null arguments replace the empty-string
        /// defaults as given.
        /// </summary>
        public SwingGradeObject(string _name, string _value, string _unit)
        {
            this.name = _name;
            this.value = _value;
            this.unit = _unit;
        }

        public SwingGradeObject(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            JsonHelper.SetString(obj, "name", name);
            JsonHelper.SetString(obj, "value", value);
            JsonHelper.SetString(obj, "unit", unit);
            return obj;
        }

        /// <summary>
        /// Each field is overwritten with whatever JsonHelper.GetString returns for its key, so the
        /// empty-string defaults do not survive a load.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            name = JsonHelper.GetString(json, "name");
            value = JsonHelper.GetString(json, "value");
            unit = JsonHelper.GetString(json, "unit");
        }
    }

    /// <summary>
    /// SwingGradeObject列表
    /// </summary>
    public class SwingGrade : Json_BasicInfo
    {
        public List<SwingGradeObject> gradeList;

        public SwingGrade()
        {
            gradeList = new List<SwingGradeObject>();
        }

        /// <summary>
        /// This constructor skips the empty-list allocation, so gradeList stays null unless the
        /// record yields a "gradeList" list.
        /// </summary>
        public SwingGrade(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            // Element order is preserved, so grades come back in the same order after Deserialize.
            List<Dictionary<string, object>> gradeJsonList = gradeList.Select(f => f.Serialize(vercode)).ToList();
            JsonHelper.Set(obj, "gradeList", gradeJsonList);

            return obj;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            List<object> objList = JsonHelper.Get<List<object>>(json, "gradeList");
            // When the lookup returns null the current gradeList is left as it was.
            if(objList != null){                
                // Elements that are not dictionaries reach the SwingGradeObject constructor as
                // null through the as cast.
                gradeList = objList.Select(f => new SwingGradeObject(f as Dictionary<string, object>, vercode)).ToList();
            }
        }
    }
}
