/*
 * Describes one club: its type, number, shaft, lengths, angles and name. It can be created from a
 * club table row, from a uid alone, or from a dictionary produced by Serialize. It derives a
 * display name and the lengths used for swinging.
 */
using System;
using System.Collections.Generic;
using Client.MiniJson.Extension;
using Client.Language;
using Client.TableConversion;

namespace zalroVex.Data
{
	[Serializable]
    public class ClubInfo : Json_BasicInfo
	{
        public string uid = "default";

        public EnumClub type; //EnumClub type ={1wood,2wood...8iron,9iron,putter}
        /// <summary>
        /// The value "-1" suppresses the number in Name.
        /// </summary>
        public string number = "3";//for 1-9/W ,1-5/H  type only
        public EnumFlex flex;
        public EnumShaft shaft;
        public float clubLength = 34f; //clubLength: CM
        public float gripLength = 8.5f; //gripLength : CM
        public float loftAngle = 10.5f;
        public float lieAngle = 58.5f;
        public int clubNum = 1;
        public string ClubName = string.Empty;
        
        /// <summary>
        /// Club length minus a quarter of the grip. With the defaults, 34 - 8.5/4 gives 31.875 cm.
        /// </summary>
        public float swingLength { get { return clubLength - graspLength; } }

        public float graspLength { get { return gripLength / 4f; } }

		public string Name
		{
			get
			{
		        // Wood, iron, hybrid and wedge types put the number before the type text, for
		        // example "7 " plus the iron text. With "-1" the number becomes empty but the
		        // separating space remains.
		        if (type == EnumClub._1_Wood || type == EnumClub.Iron || type == EnumClub.Hybrid || type == EnumClub.Wedge)
		        {
                    return string.Format("{0} {1}", (number.Equals("-1")) ? string.Empty : number,
                        LanguageCommon.getClubTextByEnum(type));
                }
		        else
                    return LanguageCommon.getClubTextByEnum(type);
            }
		}

		public ClubInfo()
		{
		}

        /// <summary>
        /// Copies every table field and casts the integer codes to enums; the uid is newly
        /// generated.
        /// </summary>
        public ClubInfo(MT_Data_Club data)
        {
            uid = zalroVex.Utls.Utils.GenerateId();
            type = (EnumClub)data.ClubType; 
            number = data.ClubNumber; 
            flex = (EnumFlex)data.Flex; 
            shaft = (EnumShaft)data.Shaft; 
            clubLength = data.ClubLength; 
            gripLength = data.GripLength; 
            loftAngle = data.Loft; 
            lieAngle = data.Lie; 
            clubNum = data.Index;
            ClubName = data.ClubName;
        }

        /// <summary>
        /// Only the uid is set; the other fields keep their defaults.
        /// </summary>
        public ClubInfo(string uid)
        {
            this.uid = uid;
        }

        public ClubInfo(System.Collections.Generic.Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        /// <summary>
        /// Enums are stored as integers under the same eleven keys that Deserialize reads.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> dic = new System.Collections.Generic.Dictionary<string, object>();
            dic.SetString("uid", uid);
            dic.SetInteger("type", (int)type);
            dic.SetString("number", number);
            dic.SetInteger("flex", (int)flex);
            dic.SetInteger("shaft", (int)shaft);
            dic.SetFloat("clubLength", clubLength);
            dic.SetFloat("gripLength", gripLength);
            dic.SetFloat("loftAngle", loftAngle);
            dic.SetFloat("lieAngle", lieAngle);
            dic.SetInteger("clubNum", clubNum);
            dic.SetString("ClubName", ClubName);
            return dic;
        }

        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> json, int vercode)
        {
            // Overwrites every field from the dictionary and casts the stored integers back to
            // enums.
            uid = json.GetString("uid");
            type = (EnumClub)json.GetInteger("type");
            number = json.GetString("number");
            flex = (EnumFlex)json.GetInteger("flex");
            shaft = (EnumShaft)json.GetInteger("shaft");
            clubLength = json.GetFloat("clubLength");
            gripLength = json.GetFloat("gripLength");
            loftAngle = json.GetFloat("loftAngle");
            lieAngle = json.GetFloat("lieAngle");
            clubNum = json.GetInteger("clubNum");
            ClubName = json.GetString("ClubName");
        }
	}
}
