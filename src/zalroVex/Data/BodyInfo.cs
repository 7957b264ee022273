/*
 * Stores twelve body segment sizes as plain floats and converts them to and from a JSON dictionary
 * keyed by the field names. Field initializers run before either constructor body, so an instance
 * built from a null dictionary keeps the SkeletonLenghtConfig sizes. Neither Serialize nor
 * Deserialize uses vercode, so the stored form does not change with the data version.
 */
using System;
using System.Collections.Generic;
using Client.MiniJson.Extension;

namespace zalroVex.Data
{
    /// <summary>
    /// Body segment sizes in cm. A new body starts at the model's own sizes (SkeletonLenghtConfig),
    /// so it scales the skeleton by 1.
    /// </summary>
    [Serializable]
    public class BodyInfo : Json_BasicInfo
    {
        public float head = SkeletonLenghtConfig.HeadLength;
        public float neck = SkeletonLenghtConfig.NeckLength;
        public float body = SkeletonLenghtConfig.BodyLength;
        public float shoulderWidth = SkeletonLenghtConfig.ShoulderWidth;
        /// <summary>
        /// The config names are spelled differently from the field names, for example upperArm
        /// takes UpperAramLength; the JSON keys follow the field names, not the config.
        /// </summary>
        public float upperArm = SkeletonLenghtConfig.UpperAramLength;
        public float foreArm = SkeletonLenghtConfig.ForAarmLength;
        public float palm = SkeletonLenghtConfig.PlamLength;
        public float hipWidth = SkeletonLenghtConfig.HipWidth;
        public float upperLeg = SkeletonLenghtConfig.UpperlegLength;
        public float lowerLeg = SkeletonLenghtConfig.LowerLegLength;
        public float heelHeight = SkeletonLenghtConfig.HellHeight;
        public float footLength = SkeletonLenghtConfig.FootLength;

        public BodyInfo()
        {
        }

        public BodyInfo(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            // Each value is written under the field's own name, so renaming a field changes its
            // stored key and older stored data no longer matches.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.SetFloat("head", head);
            dic.SetFloat("neck", neck);
            dic.SetFloat("body", body);
            dic.SetFloat("shoulderWidth", shoulderWidth);
            dic.SetFloat("upperArm", upperArm);
            dic.SetFloat("foreArm", foreArm);
            dic.SetFloat("palm", palm);
            dic.SetFloat("hipWidth", hipWidth);
            dic.SetFloat("upperLeg", upperLeg);
            dic.SetFloat("lowerLeg", lowerLeg);
            dic.SetFloat("heelHeight", heelHeight);
            dic.SetFloat("footLength", footLength);
            return dic;
        }

        /// <summary>
        /// Null json keeps the model sizes.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            if (json == null) return;
            // Every field is overwritten with GetFloat's result, so a key missing from a non-null
            // dictionary does not keep the model size but takes whatever GetFloat returns for an
            // absent key.
            head = json.GetFloat("head");
            neck = json.GetFloat("neck");
            body = json.GetFloat("body");
            shoulderWidth = json.GetFloat("shoulderWidth");
            upperArm = json.GetFloat("upperArm");
            foreArm = json.GetFloat("foreArm");
            palm = json.GetFloat("palm");
            hipWidth = json.GetFloat("hipWidth");
            upperLeg = json.GetFloat("upperLeg");
            lowerLeg = json.GetFloat("lowerLeg");
            heelHeight = json.GetFloat("heelHeight");
            footLength = json.GetFloat("footLength");
        }
    }
}
