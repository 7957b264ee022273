/*
 * Holds only the DataType enum, whose members take the default values 0 to 33 in declaration
 * order.
 */
namespace zalroVex
{
    public class AnatomyDataCounterStore
    {
        /// <summary>
        /// Joint range-of-motion readings, in the order AnatomyDataCommon names and exports them.
        /// </summary>
        public enum DataType
        {
            /// <summary>
            /// Values run head 0-2, trunk 3-5, left shoulder 6-9, right shoulder 10-13, elbows
            /// 14-15, forearms 16-17, wrists 18-21, hips 22-27, knees 28-29 and ankles 30-33.
            /// Inserting or moving a member shifts every later value and changes the meaning of any
            /// int stored or cast from it.
            /// </summary>
            head_flexion_extension,
            head_rotation,
            head_latexion,
            truncus_flexion_extension,
            truncus_rotation,
            truncus_latexion,
            left_shoulder_flexion_extension,
            left_shoulder_medial_lateral,
            left_shoulder_adduction_abduction,
            left_shoulder_horizontal_adduction_abduction,
            right_shoulder_flexion_extension,
            right_shoulder_medial_lateral,
            right_shoulder_adduction_abduction,
            right_shoulder_horizontal_adduction_abduction,
            left_elbow_flexion_extension,
            right_elbow_flexion_extension,
            left_forearm_pronation_supination,
            right_forearm_pronation_supination,
            left_wrist_flexion_extension,
            left_wrist_ulnar_radial,
            right_wrist_flexion_extension,
            right_wrist_ulnar_radial,
            left_hip_flexion_extension,
            left_hip_medial_lateral,
            left_hip_adduction_abduction,
            right_hip_flexion_extension,
            right_hip_medial_lateral,
            right_hip_adduction_abduction,
            left_knee_flexion_extension,
            right_knee_flexion_extension,
            left_ankle_flexion_extension,
            left_ankle_inversion_eversion,
            right_ankle_flexion_extension,
            /// <summary>
            /// As the last member this is 33, so there are 34 readings.
            /// </summary>
            right_ankle_inversion_eversion,
        }
    }
}
