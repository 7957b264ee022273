/*
 * Holds one bone's pose and motion (type, position, rotation, speed, acceleration and angular
 * speed) and converts it to and from a MiniJson dictionary. Serialize writes the compact
 * one-letter keys with vectors stored as strings whatever vercode it gets, while Deserialize picks
 * the key layout from vercode, so a round trip must pass 1 or 2 to read back what Serialize
 * produced.
 */
using Client.MiniJson;
using Client.MiniJson.Extension;
using System.Collections.Generic;
using UnityEngine;

namespace zalroVex.Data
{
    public class SkeletonData : Json_BasicInfo
    {
        public SkeletonType type;
        public Vector3 position;
        public Vector3 rotation;
        public Vector3 speed;
        public Vector3 accSpeed;
        public Vector3 angleSpeed;

        public SkeletonData() : base() { }
        public SkeletonData(Dictionary<string, object> json, int vercode) { this.Deserialize(json, vercode); }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            // The enum is stored as its integer value and Deserialize casts it back, so reordering
            // SkeletonType members changes what stored numbers mean.
            json.SetInteger("t", (int)type);
            json.SetVector3String("p", position);
            json.SetVector3String("r", rotation);
            json.SetVector3String("s", speed);
            json.SetVector3String("a", accSpeed);
            json.SetVector3String("g", angleSpeed);
            return json;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            switch (vercode)
            {
                // Versions 1 and 2 share the short-key, string-vector layout that Serialize
                // writes; any other code, for example 3, is read with the long field-name keys
                // below.
                case 1:
                case 2:
                    {
                        type = (SkeletonType)json.GetInteger("t");
                        position = json.GetVector3FromString("p");
                        rotation = json.GetVector3FromString("r");
                        speed = json.GetVector3FromString("s");
                        accSpeed = json.GetVector3FromString("a");
                        angleSpeed = json.GetVector3FromString("g");
                    }
                    break;

                default: // by default, load version 0
                case 0:
                    {
                        type = (SkeletonType)json.GetInteger("type");
                        position = json.GetVector3("position");
                        rotation = json.GetVector3("rotation");
                        speed = json.GetVector3("speed");
                        accSpeed = json.GetVector3("accSpeed");
                        angleSpeed = json.GetVector3("angleSpeed");
                    }
                    break;
            }
        }
    }
}
