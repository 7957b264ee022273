/*
 * Holds the numbering of a 167-bone body model and two lookup tables between bone ids and sensor
 * ids. Bones 0 to 20 are the ones that can carry a sensor. The ids after them name toes, fingers,
 * neck and spine segments, props and shoulder extras in fixed blocks. Init builds the full
 * bone-to-sensor table from the short one and must run before that table is read. The
 * sensor-to-bone table is fixed and needs no setup.
 */
using System;

namespace PnMobile
{
    /// <summary>
    /// 定義
    /// </summary>
    public class NcLibDef
    {
        /// <summary>
        /// Indexed by bone id, each entry holds a sensor id or -1 for none. Its elements start as
        /// 0, so before Init every bone would read as sensor 0, which NcSensorIdToBoneTable maps to
        /// no bone.
        /// </summary>
        public static int[] NcBoneIdToSensorTable = new int[NcLibDef.FULL_BODY_BONE_COUNT];

        /// <summary>
        /// One entry per filter bone, 21 in all, indexed by bone id. Bones 0 to 15 take sensors 1
        /// to 16 and bone 18 takes sensor 17. Bones 16, 17, 19 and 20 have no sensor (-1).
        /// </summary>
        public static readonly int[] NcBoneIdToSensorTable_short = new int[] {
				1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, -1, -1, 17, -1, -1
		};

        /// <summary>
        /// The inverse of the short table, indexed by sensor id 0 to 17. Sensor 0 maps to no bone
        /// (-1), sensor n from 1 to 16 maps to bone n - 1, and sensor 17 maps to bone 18. Changing
        /// one table without the other breaks the round trip.
        /// </summary>
        public static readonly int[] NcSensorIdToBoneTable = new int[]{
			-1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 18
		};


        //-------------------------------
        // 全身分
        // NcJCalculation.cs
        //-------------------------------
        public const int FULL_BODY_BONE_COUNT = 167;

        // 関節番号（同定用）
        public const int FILTER_BONE_COUNT = 21;
        public const int JOINT_COUNT = 20;

        /// <summary>
        /// The toe bases follow straight after the 21 filter bones (ids 0 to 20), so the short
        /// table never reaches them.
        /// </summary>
        public const int RIGHT_TOEBASE = 21;
        public const int LEFT_TOEBASE = 22;

        /// <summary>
        /// Each hand block is a base id followed by six fingers of five ids each (an in-hand id and
        /// four segments), 31 ids in all: the right hand runs from 23 to 53 and the left hand from
        /// 54 to 84.
        /// </summary>
        public const int RIGHT_FINGERBASE = 23;
        public const int RIGHT_INHAND_THUMB = 24;
        public const int RIGHT_HAND_THUMB1 = 25;
        public const int RIGHT_HAND_THUMB2 = 26;
        public const int RIGHT_HAND_THUMB3 = 27;
        public const int RIGHT_HAND_THUMB4 = 28;
        public const int RIGHT_INHAND_INDEX = 29;
        public const int RIGHT_HAND_INDEX1 = 30;
        public const int RIGHT_HAND_INDEX2 = 31;
        public const int RIGHT_HAND_INDEX3 = 32;
        public const int RIGHT_HAND_INDEX4 = 33;
        public const int RIGHT_INHAND_MIDDLE = 34;
        public const int RIGHT_HAND_MIDDLE1 = 35;
        public const int RIGHT_HAND_MIDDLE2 = 36;
        public const int RIGHT_HAND_MIDDLE3 = 37;
        public const int RIGHT_HAND_MIDDLE4 = 38;
        public const int RIGHT_INHAND_RING = 39;
        public const int RIGHT_HAND_RING1 = 40;
        public const int RIGHT_HAND_RING2 = 41;
        public const int RIGHT_HAND_RING3 = 42;
        public const int RIGHT_HAND_RING4 = 43;
        public const int RIGHT_INHAND_PINKY = 44;
        public const int RIGHT_HAND_PINKY1 = 45;
        public const int RIGHT_HAND_PINKY2 = 46;
        public const int RIGHT_HAND_PINKY3 = 47;
        public const int RIGHT_HAND_PINKY4 = 48;
        public const int RIGHT_INHAND_EXTRAFINGER = 49;
        public const int RIGHT_HAND_EXTRAFINGER1 = 50;
        public const int RIGHT_HAND_EXTRAFINGER2 = 51;
        public const int RIGHT_HAND_EXTRAFINGER3 = 52;
        public const int RIGHT_HAND_EXTRAFINGER4 = 53;

        //--------------------
        public const int LEFT_FINGERBASE = 54;
        /// <summary>
        /// The left hand repeats the right-hand layout 31 ids higher; for example
        /// RIGHT_HAND_THUMB2, 26, becomes LEFT_HAND_THUMB2, 57.
        /// </summary>
        public const int LEFT_INHAND_THUMB = 55;
        public const int LEFT_HAND_THUMB1 = 56;
        public const int LEFT_HAND_THUMB2 = 57;
        public const int LEFT_HAND_THUMB3 = 58;
        public const int LEFT_HAND_THUMB4 = 59;
        public const int LEFT_INHAND_INDEX = 60;
        public const int LEFT_HAND_INDEX1 = 61;
        public const int LEFT_HAND_INDEX2 = 62;
        public const int LEFT_HAND_INDEX3 = 63;
        public const int LEFT_HAND_INDEX4 = 64;
        public const int LEFT_INHAND_MIDDLE = 65;
        public const int LEFT_HAND_MIDDLE1 = 66;
        public const int LEFT_HAND_MIDDLE2 = 67;
        public const int LEFT_HAND_MIDDLE3 = 68;
        public const int LEFT_HAND_MIDDLE4 = 69;
        public const int LEFT_INHAND_RING = 70;
        public const int LEFT_HAND_RING1 = 71;
        public const int LEFT_HAND_RING2 = 72;
        public const int LEFT_HAND_RING3 = 73;
        public const int LEFT_HAND_RING4 = 74;
        public const int LEFT_INHAND_PINKY = 75;
        public const int LEFT_HAND_PINKY1 = 76;
        public const int LEFT_HAND_PINKY2 = 77;
        public const int LEFT_HAND_PINKY3 = 78;
        public const int LEFT_HAND_PINKY4 = 79;
        public const int LEFT_INHAND_EXTRAFINGER = 80;
        public const int LEFT_HAND_EXTRAFINGER1 = 81;
        public const int LEFT_HAND_EXTRAFINGER2 = 82;
        public const int LEFT_HAND_EXTRAFINGER3 = 83;
        public const int LEFT_HAND_EXTRAFINGER4 = 84;

        //--------------------
        public const int RIGHT_INFOOT_THUMB = 85;
        /// <summary>
        /// Each foot block has no base id, only six toes of five ids each, 30 ids in all; the right
        /// foot runs from 85 to 114.
        /// </summary>
        public const int RIGHT_FOOT_THUMB1 = 86;
        public const int RIGHT_FOOT_THUMB2 = 87;
        public const int RIGHT_FOOT_THUMB3 = 88;
        public const int RIGHT_FOOT_THUMB4 = 89;
        public const int RIGHT_INFOOT_INDEX = 90;
        public const int RIGHT_FOOT_INDEX1 = 91;
        public const int RIGHT_FOOT_INDEX2 = 92;
        public const int RIGHT_FOOT_INDEX3 = 93;
        public const int RIGHT_FOOT_INDEX4 = 94;
        public const int RIGHT_INFOOT_MIDDLE = 95;
        public const int RIGHT_FOOT_MIDDLE1 = 96;
        public const int RIGHT_FOOT_MIDDLE2 = 97;
        public const int RIGHT_FOOT_MIDDLE3 = 98;
        public const int RIGHT_FOOT_MIDDLE4 = 99;
        public const int RIGHT_INFOOT_RING = 100;
        public const int RIGHT_FOOT_RING1 = 101;
        public const int RIGHT_FOOT_RING2 = 102;
        public const int RIGHT_FOOT_RING3 = 103;
        public const int RIGHT_FOOT_RING4 = 104;
        public const int RIGHT_INFOOT_PINKY = 105;
        public const int RIGHT_FOOT_PINKY1 = 106;
        public const int RIGHT_FOOT_PINKY2 = 107;
        public const int RIGHT_FOOT_PINKY3 = 108;
        public const int RIGHT_FOOT_PINKY4 = 109;
        public const int RIGHT_INFOOT_EXTRAFINGER = 110;
        public const int RIGHT_FOOT_EXTRAFINGER1 = 111;
        public const int RIGHT_FOOT_EXTRAFINGER2 = 112;
        public const int RIGHT_FOOT_EXTRAFINGER3 = 113;
        public const int RIGHT_FOOT_EXTRAFINGER4 = 114;

        //--------------
        public const int LEFT_INFOOT_THUMB = 115;
        /// <summary>
        /// The left foot repeats the right-foot layout 30 ids higher; for example
        /// RIGHT_FOOT_INDEX1, 91, becomes LEFT_FOOT_INDEX1, 121.
        /// </summary>
        public const int LEFT_FOOT_THUMB1 = 116;
        public const int LEFT_FOOT_THUMB2 = 117;
        public const int LEFT_FOOT_THUMB3 = 118;
        public const int LEFT_FOOT_THUMB4 = 119;
        public const int LEFT_INFOOT_INDEX = 120;
        public const int LEFT_FOOT_INDEX1 = 121;
        public const int LEFT_FOOT_INDEX2 = 122;
        public const int LEFT_FOOT_INDEX3 = 123;
        public const int LEFT_FOOT_INDEX4 = 124;
        public const int LEFT_INFOOT_MIDDLE = 125;
        public const int LEFT_FOOT_MIDDLE1 = 126;
        public const int LEFT_FOOT_MIDDLE2 = 127;
        public const int LEFT_FOOT_MIDDLE3 = 128;
        public const int LEFT_FOOT_MIDDLE4 = 129;
        public const int LEFT_INFOOT_RING = 130;
        public const int LEFT_FOOT_RING1 = 131;
        public const int LEFT_FOOT_RING2 = 132;
        public const int LEFT_FOOT_RING3 = 133;
        public const int LEFT_FOOT_RING4 = 134;
        public const int LEFT_INFOOT_PINKY = 135;
        public const int LEFT_FOOT_PINKY1 = 136;
        public const int LEFT_FOOT_PINKY2 = 137;
        public const int LEFT_FOOT_PINKY3 = 138;
        public const int LEFT_FOOT_PINKY4 = 139;
        public const int LEFT_INFOOT_EXTRAFINGER = 140;
        public const int LEFT_FOOT_EXTRAFINGER1 = 141;
        public const int LEFT_FOOT_EXTRAFINGER2 = 142;
        public const int LEFT_FOOT_EXTRAFINGER3 = 143;
        public const int LEFT_FOOT_EXTRAFINGER4 = 144;

        /// <summary>
        /// The neck ids 145 to 153, spine 154 to 159 and props 160 to 164 continue the numbering
        /// without gaps.
        /// </summary>
        public const int NECK1 = 145;
        public const int NECK2 = 146;
        public const int NECK3 = 147;
        public const int NECK4 = 148;
        public const int NECK5 = 149;
        public const int NECK6 = 150;
        public const int NECK7 = 151;
        public const int NECK8 = 152;
        public const int NECK9 = 153;

        public const int SPINE4 = 154;
        public const int SPINE5 = 155;
        public const int SPINE6 = 156;
        public const int SPINE7 = 157;
        public const int SPINE8 = 158;
        public const int SPINE9 = 159;

        public const int PROPS0 = 160;
        public const int PROPS1 = 161;
        public const int PROPS2 = 162;
        public const int PROPS3 = 163;
        public const int PROPS4 = 164;

        //--------------
        public const int RIGHT_SHOULDEREXTRA = 165;
        /// <summary>
        /// At 166 this is the highest id, one below FULL_BODY_BONE_COUNT, so every constant here is
        /// a valid index into NcBoneIdToSensorTable.
        /// </summary>
        public const int LEFT_SHOULDEREXTRA = 166;



        /// <summary>
        /// Rebuilds the full table in three steps: it sets every entry to -1, copies the 21 short
        /// entries over ids 0 to 20, then puts sensor 18 on RIGHT_HAND_THUMB2. The result is the
        /// same on every call. Afterwards, for example, bone 18 reads 17, bone 16 reads -1 and bone
        /// 26 reads 18.
        /// </summary>
        public static void Init()
        {
            // Clearing first leaves each bone from 21 up without a sensor unless a later step sets
            // it.
            for (int i = 0; i < NcBoneIdToSensorTable.Length; i++)
            {
                NcBoneIdToSensorTable[i] = -1;
            }
            // Overwrites only indices 0 to 20; the copy fits because the short table's 21 entries
            // are fewer than 167.
            System.Array.Copy(NcBoneIdToSensorTable_short, 0, NcBoneIdToSensorTable, 0, NcBoneIdToSensorTable_short.Length);

            //20141009.追加
            NcBoneIdToSensorTable[RIGHT_HAND_THUMB2] = 18;
        }
    }
}
