/*
 * Turns per-bone skeleton rotations into joint range-of-motion angles in degrees, and maps each
 * measured quantity to a display label. Each GetRom method looks up a child bone and a reference
 * bone in the skeleton map and reads their Euler rotations from the SkeletonData array. It then
 * forms the child's rotation in the reference bone's frame as Inverse(reference) * child,
 * sometimes strips a fixed rest-pose offset, and converts back to Euler angles folded into signed
 * ranges by InEuler. GetCounterData turns a DataType into one call to the matching GetRom method
 * and keeps one component of its result, while GetCounterName and GetCounterEnglishName give
 * Chinese and English labels for the same DataType values. Every member is static and keeps no
 * state, so the map and the array are passed in on each call and nothing has to be set up first.
 */
namespace zalroVex
{
	using System.Collections.Generic;
	using Data;
	using UnityEngine;

	/// <summary>
	/// Holds only static helpers and a nested enum, so it is used without creating an instance.
	/// </summary>
	public class AnatomyDataCommon
	{
		#region ROM calculation

		#region Euler normalization

		/// <summary>
		/// Gets one angle by calling the whole-joint method for the requested motion and keeping
		/// one component, so reading all three head axes runs the head computation three times. The
		/// map must contain every bone the chosen method reads, or the dictionary indexer throws
		/// KeyNotFoundException, and each mapped index must lie inside skeletonsData.
		/// </summary>
		public static float GetCounterData(AnatomyDataCounterStore.DataType type, Dictionary<SkeletonType, int> _skeleton_map, SkeletonData[] skeletonsData)
		{
			float value = 0;
			switch (type)
			{
				case AnatomyDataCounterStore.DataType.head_flexion_extension:
					value = GetRomHead(_skeleton_map, skeletonsData).x;
					break;
				case AnatomyDataCounterStore.DataType.head_rotation:
					value = GetRomHead(_skeleton_map, skeletonsData).y;
					break;
				case AnatomyDataCounterStore.DataType.head_latexion:
					value = GetRomHead(_skeleton_map, skeletonsData).z;
					break;
				case AnatomyDataCounterStore.DataType.truncus_flexion_extension:
					value = GetRomTruncus(_skeleton_map, skeletonsData).x;
					break;
				case AnatomyDataCounterStore.DataType.truncus_rotation:
					value = GetRomTruncus(_skeleton_map, skeletonsData).y;
					break;
				case AnatomyDataCounterStore.DataType.truncus_latexion:
					value = GetRomTruncus(_skeleton_map, skeletonsData).z;
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_flexion_extension:
					value = GetRomLeftShoulder(_skeleton_map, skeletonsData).x;
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_medial_lateral:
					value = GetRomLeftShoulder(_skeleton_map, skeletonsData).y;
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_adduction_abduction:
					value = GetRomLeftShoulder(_skeleton_map, skeletonsData).z;
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_horizontal_adduction_abduction:
					// The w slot only exists for the shoulders; it carries the horizontal
					// component, which GetRomLeftShoulder takes from the relative rotation before
					// its rest offset is removed.
					value = GetRomLeftShoulder(_skeleton_map, skeletonsData).w;
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_flexion_extension:
					value = GetRomRightShoulder(_skeleton_map, skeletonsData).x;
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_medial_lateral:
					value = GetRomRightShoulder(_skeleton_map, skeletonsData).y;
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_adduction_abduction:
					value = GetRomRightShoulder(_skeleton_map, skeletonsData).z;
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_horizontal_adduction_abduction:
					value = GetRomRightShoulder(_skeleton_map, skeletonsData).w;
					break;
				case AnatomyDataCounterStore.DataType.left_elbow_flexion_extension:
					// Elbow, forearm and knee methods return a single float, so these cases use
					// the value directly instead of picking a component.
					value = GetRomLeftElbow(_skeleton_map, skeletonsData);
					break;
				case AnatomyDataCounterStore.DataType.right_elbow_flexion_extension:
					value = GetRomRightElbow(_skeleton_map, skeletonsData);
					break;
				case AnatomyDataCounterStore.DataType.left_forearm_pronation_supination:
					value = GetRomLeftForearm(_skeleton_map, skeletonsData);
					break;
				case AnatomyDataCounterStore.DataType.right_forearm_pronation_supination:
					value = GetRomRightForearm(_skeleton_map, skeletonsData);
					break;
				case AnatomyDataCounterStore.DataType.left_wrist_flexion_extension:
					value = GetRomLeftWrist(_skeleton_map, skeletonsData).x;
					break;
				case AnatomyDataCounterStore.DataType.left_wrist_ulnar_radial:
					value = GetRomLeftWrist(_skeleton_map, skeletonsData).y;
					break;
				case AnatomyDataCounterStore.DataType.right_wrist_flexion_extension:
					value = GetRomRightWrist(_skeleton_map, skeletonsData).x;
					break;
				case AnatomyDataCounterStore.DataType.right_wrist_ulnar_radial:
					value = GetRomRightWrist(_skeleton_map, skeletonsData).y;
					break;
				case AnatomyDataCounterStore.DataType.left_hip_flexion_extension:
					value = GetRomLeftHip(_skeleton_map, skeletonsData).x;
					break;
				case AnatomyDataCounterStore.DataType.left_hip_medial_lateral:
					value = GetRomLeftHip(_skeleton_map, skeletonsData).y;
					break;
				case AnatomyDataCounterStore.DataType.left_hip_adduction_abduction:
					value = GetRomLeftHip(_skeleton_map, skeletonsData).z;
					break;
				case AnatomyDataCounterStore.DataType.right_hip_flexion_extension:
					value = GetRomRightHip(_skeleton_map, skeletonsData).x;
					break;
				case AnatomyDataCounterStore.DataType.right_hip_medial_lateral:
					value = GetRomRightHip(_skeleton_map, skeletonsData).y;
					break;
				case AnatomyDataCounterStore.DataType.right_hip_adduction_abduction:
					value = GetRomRightHip(_skeleton_map, skeletonsData).z;
					break;
				case AnatomyDataCounterStore.DataType.left_knee_flexion_extension:
					value = GetRomLeftKnee(_skeleton_map, skeletonsData);
					break;
				case AnatomyDataCounterStore.DataType.right_knee_flexion_extension:
					value = GetRomRightKnee(_skeleton_map, skeletonsData);
					break;
				case AnatomyDataCounterStore.DataType.left_ankle_flexion_extension:
					value = GetRomLeftAnkle(_skeleton_map, skeletonsData).x;
					break;
				case AnatomyDataCounterStore.DataType.left_ankle_inversion_eversion:
					value = GetRomLeftAnkle(_skeleton_map, skeletonsData).y;
					break;
				case AnatomyDataCounterStore.DataType.right_ankle_flexion_extension:
					value = GetRomRightAnkle(_skeleton_map, skeletonsData).x;
					break;
				case AnatomyDataCounterStore.DataType.right_ankle_inversion_eversion:
					value = GetRomRightAnkle(_skeleton_map, skeletonsData).y;
					break;
				// A DataType with no case here yields 0, which cannot be told apart from a joint
				// measured at exactly zero degrees.
				default:
					value = 0f;
					break;
			}
			return value;
		}

		/// <summary>
		/// Folds Unity eulerAngles output, where each component lies in [0, 360), into signed
		/// angles so that small motions on either side of neutral read as small positive or
		/// negative numbers. Input outside [0, 360] is not wrapped and comes through unchanged
		/// except where a branch below applies.
		/// </summary>
		public static Vector3 InEuler(Vector3 euler)
		{
			var rom_x = euler.x;
			var rom_y = euler.y;
			var rom_z = euler.z;
			// Only x values from 270 to 360 are shifted. Values between 90 and 270 stay as they
			// are, because Unity reports the x angle in [0, 90] or [270, 360). Example: 300
			// becomes -60, 45 stays 45, and 360 becomes 0.
			if (euler.x >= 270 && euler.x <= 360)
			{
				rom_x = euler.x - 360f;
			}
			// Values above 180 map into (-180, 0): 350 becomes -10. Exactly 180 stays 180, so this
			// axis ends up in (-180, 180].
			if (euler.y > 180f)
			{
				rom_y = euler.y - 360f;
			}
			// Same folding as y. For example, z = 190 gives -170.
			if (euler.z > 180f)
			{
				rom_z = euler.z - 360f;
			}
			return new Vector3(rom_x, rom_y, rom_z);
		}
		#endregion

		/// <summary>
		/// Measures the Head bone relative to the Neck bone and returns the folded Euler angles as
		/// x, y, z without any sign change. The Neck1 entry must still be present in the map,
		/// because its indexer is evaluated.
		/// </summary>
		public static Vector3 GetRomHead(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.Head];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.Neck1];
			Vector3 rotation2 = skeletonsData[id_2].rotation;
			int n = skeleton_map[SkeletonType.Neck];
			Vector3 rotation3 = skeletonsData[n].rotation;

			// Multiplying the inverse of the neck rotation by the head rotation expresses the head
			// in the neck's frame, so turning the whole body leaves the result unchanged. Example:
			// with the neck at (0, 30, 0) and the head at (0, 50, 0), the relative rotation is a
			// 20 degree turn about y, and the method returns y = 20.
			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation3)) * Quaternion.Euler(rotation1);

			var euler = q1.eulerAngles;
			euler = InEuler(euler);
			float rom_X = euler.x;
			float rom_Y = euler.y;
			float rom_Z = euler.z;
			return new Vector3(rom_X, rom_Y, rom_Z);
		}

		/// <summary>
		/// Measures Spine2 relative to Spine in the same way as the head and returns x, y, z
		/// unchanged. Spine1 must also be mapped because it is looked up.
		/// </summary>
		public static Vector3 GetRomTruncus(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.Spine2];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.Spine1];
			Vector3 rotation2 = skeletonsData[id_2].rotation;
			int n = skeleton_map[SkeletonType.Spine];
			Vector3 rotation3 = skeletonsData[n].rotation;

			// The order matters: Inverse(reference) * child gives the child in the reference
			// frame. The reverse product, child * Inverse(reference), would give a differently
			// expressed rotation whenever the bones are rotated about more than one axis.
			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation3)) * Quaternion.Euler(rotation1);

			var euler = q1.eulerAngles;
			euler = InEuler(euler);

			float rom_X = euler.x;
			float rom_Y = euler.y;
			float rom_Z = euler.z;
			return new Vector3(rom_X, rom_Y, rom_Z);
		}

		/// <summary>
		/// Computes LeftArm relative to LeftShoulder and packs four angles from two decompositions.
		/// The x and z slots come from the rotation after a fixed 90 degree z offset is removed,
		/// using its y and z Euler components. The y and w slots come from the raw relative
		/// rotation, using its x and y components.
		/// </summary>
		public static Vector4 GetRomLeftShoulder(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.LeftArm];
			Vector3 rotation1 = skeletonsData[id_1].rotation;

			int id_2 = skeleton_map[SkeletonType.LeftShoulder];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);
			Vector3 rotation90 = new Vector3(0, 0, 90);
			Quaternion q2 = Quaternion.Euler(rotation90);
			// Removing the 90 degree z offset makes an arm whose relative rotation is exactly
			// Euler(0, 0, 90) read zero in the x and z slots. Example: if q1 equals q2, t_q is
			// identity and both slots are 0, and q1's own Euler (0, 0, 90) also gives y = 0 and w
			// = 0.
			Quaternion t_q = Quaternion.Inverse(q2) * q1;

			var euler = InEuler(t_q.eulerAngles);
			var euler_q1 = InEuler(q1.eulerAngles);

			// The slots are deliberately drawn from different Euler components and different
			// rotations. Changing which component feeds which slot changes what every caller of
			// GetCounterData reads for that shoulder motion.
			float rom_x = euler.y;
			float rom_y = euler_q1.x;
			float rom_z = euler.z;
			float rom_w = euler_q1.y;

			var __vector4 = Vector4.zero;
			__vector4.x = rom_x;
			__vector4.y = rom_y;
			__vector4.z = rom_z;
			__vector4.w = rom_w;
			return __vector4;
		}

		/// <summary>
		/// Mirrors GetRomLeftShoulder for the right side, using RightArm relative to RightShoulder
		/// and a -90 degree z rest offset in place of +90.
		/// </summary>
		public static Vector4 GetRomRightShoulder(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.RightArm];
			Vector3 rotation1 = skeletonsData[id_1].rotation;

			int id_2 = skeleton_map[SkeletonType.RightShoulder];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);
			Vector3 rotation90 = new Vector3(0, 0, -90);
			Quaternion q2 = Quaternion.Euler(rotation90);
			Quaternion t_q = Quaternion.Inverse(q2) * q1;

			var euler = InEuler(t_q.eulerAngles);
			var euler_q1 = InEuler(q1.eulerAngles);

			// Compared with the left side, x, z and w are negated, while y keeps its sign.
			// Example: if t_q's folded Euler y is 30, rom_x is -30.
			float rom_x = euler.y * -1;
			float rom_y = euler_q1.x * 1;
			float rom_z = euler.z * -1;
			float rom_w = euler_q1.y * -1;
			var __vector4 = Vector4.zero;
			__vector4.x = rom_x;
			__vector4.y = rom_y;
			__vector4.z = rom_z;
			__vector4.w = rom_w;
			return __vector4;
		}


		/// <summary>
		/// Measures LeftForeArm relative to LeftArm and returns the folded y Euler component with
		/// its sign kept. No rest offset is removed, so identical bone rotations give 0.
		/// </summary>
		public static float GetRomLeftElbow(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.LeftForeArm];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.LeftArm];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);

			var euler_q = q1.eulerAngles;

			var euler = InEuler(euler_q);
			float rom_x = euler.y * 1;
			return rom_x;
		}

		/// <summary>
		/// Same bone pair on the right side, with the y component negated. The same bend reported
		/// as y = 40 in the relative rotation yields -40 here, where the left method would return
		/// 40.
		/// </summary>
		public static float GetRomRightElbow(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.RightForeArm];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.RightArm];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);


			var euler_q = q1.eulerAngles;

			var euler = InEuler(euler_q);
			float rom_x = euler.y * -1;
			return rom_x;
		}



		/// <summary>
		/// Uses the same bone pair as the left elbow, but first removes a fixed Euler(-90, 90, 0)
		/// offset and returns the folded x component. A forearm whose relative rotation equals that
		/// offset therefore reads 0.
		/// </summary>
		public static float GetRomLeftForearm(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.LeftForeArm];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.LeftArm];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);
			Vector3 rotation90 = new Vector3(-90, 90, 0);
			Quaternion q3 = Quaternion.Euler(rotation90);
			// Left-multiplying by the inverse offset expresses q1 relative to the rest
			// orientation. The x angle of what remains is the value returned.
			Quaternion t_q = Quaternion.Inverse(q3) * q1;

			var euler_t_q = InEuler(t_q.eulerAngles);
			float rom_x = euler_t_q.x * 1;
			return rom_x;
		}

		/// <summary>
		/// Right-side counterpart, with the offset's y angle flipped to -90 and no sign change on
		/// the result.
		/// </summary>
		public static float GetRomRightForearm(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.RightForeArm];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.RightArm];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);
			Vector3 rotation90 = new Vector3(-90, -90, 0);
			Quaternion q3 = Quaternion.Euler(rotation90);
			Quaternion t_q = Quaternion.Inverse(q3) * q1;

			var euler_t_q = InEuler(t_q.eulerAngles);
			float rom_x = euler_t_q.x * 1;
			return rom_x;
		}


		/// <summary>
		/// Measures LeftHand relative to LeftForeArm. The first returned value comes from the Euler
		/// z component and the second from y, both negated. Example: folded Euler (0, 15, -20)
		/// returns x = 20, y = -15.
		/// </summary>
		public static Vector2 GetRomLeftWrist(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.LeftHand];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.LeftForeArm];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);

			Vector3 euler = InEuler(q1.eulerAngles);

			return new Vector2()
			{
				x = -euler.z,
				y = -euler.y
			};
		}

		/// <summary>
		/// Right-side counterpart, which keeps the z and y components with their signs. Folded
		/// Euler (0, 15, -20) returns x = -20, y = 15.
		/// </summary>
		public static Vector2 GetRomRightWrist(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.RightHand];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.RightForeArm];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);

			var euler = InEuler(q1.eulerAngles);

			return new Vector2()
			{
				x = euler.z,
				y = euler.y
			};
		}

		/// <summary>
		/// Measures LeftUpLeg relative to Hips, negates x, and keeps y and z. Example: folded Euler
		/// (-30, 5, 10) returns (30, 5, 10).
		/// </summary>
		public static Vector3 GetRomLeftHip(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.LeftUpLeg];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.Hips];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);
			Vector3 euler = InEuler(q1.eulerAngles);

			return new Vector3()
			{
				x = euler.x * -1,
				y = euler.y,
				z = euler.z
			};
		}

		/// <summary>
		/// Measures RightUpLeg relative to Hips, keeps x, and negates y and z. The same folded
		/// Euler (-30, 5, 10) returns (-30, -5, -10).
		/// </summary>
		public static Vector3 GetRomRightHip(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.RightUpLeg];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.Hips];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);
			Vector3 euler = InEuler(q1.eulerAngles);
			return new Vector3()
			{
				x = euler.x * 1,
				y = euler.y * -1,
				z = euler.z * -1
			};
		}

		/// <summary>
		/// Measures LeftLeg relative to LeftUpLeg and returns only the folded x component. Because
		/// InEuler folds x only from 270 upward, a raw x of 300 reads -60.
		/// </summary>
		public static float GetRomLeftKnee(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.LeftLeg];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.LeftUpLeg];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);

			var euler = InEuler(q1.eulerAngles);

			return euler.x;
		}

		/// <summary>
		/// Right-side counterpart using the same components and the same sign, unlike the elbows,
		/// hips and ankles, which differ in sign between sides.
		/// </summary>
		public static float GetRomRightKnee(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.RightLeg];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.RightUpLeg];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);

			var euler = InEuler(q1.eulerAngles);

			float rom_x = euler.x;
			return rom_x;
		}

		/// <summary>
		/// Measures LeftFoot relative to LeftLeg. The first value is the negated Euler x and the
		/// second the negated Euler z. Example: folded Euler (10, 0, -5) returns (-10, 5).
		/// </summary>
		public static Vector2 GetRomLeftAnkle(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.LeftFoot];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.LeftLeg];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);
			Vector3 euler = InEuler(q1.eulerAngles);

			Vector2 tmpp = new Vector2();
			tmpp.x = euler.x * -1;
			tmpp.y = euler.z * -1;

			return tmpp;
		}

		/// <summary>
		/// Right-side counterpart, which negates x but keeps z. Folded Euler (10, 0, -5) returns
		/// (-10, -5).
		/// </summary>
		public static Vector2 GetRomRightAnkle(Dictionary<SkeletonType, int> skeleton_map, SkeletonData[] skeletonsData)
		{
			int id_1 = skeleton_map[SkeletonType.RightFoot];
			Vector3 rotation1 = skeletonsData[id_1].rotation;
			int id_2 = skeleton_map[SkeletonType.RightLeg];
			Vector3 rotation2 = skeletonsData[id_2].rotation;

			Quaternion q1 = Quaternion.Inverse(Quaternion.Euler(rotation2)) * Quaternion.Euler(rotation1);
			Vector3 euler = InEuler(q1.eulerAngles);

			Vector2 tmpp = new Vector2();
			tmpp.x = euler.x * -1;
			tmpp.y = euler.z;

			return tmpp;
		}

		#endregion

		#region Counter names
		/// <summary>
		/// Returns a Chinese display label for the motion, made of the joint name, an underscore
		/// and the motion name. Any DataType without a case gets an empty string, so callers should
		/// treat an empty result as "no label".
		/// </summary>
		public static string GetCounterName(AnatomyDataCounterStore.DataType type)
		{
			string name = string.Empty;
			switch (type)
			{
				case AnatomyDataCounterStore.DataType.head_flexion_extension:
					name = "头_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.head_rotation:
					name = "头_旋转";
					break;
				case AnatomyDataCounterStore.DataType.head_latexion:
					name = "头_侧屈";
					break;
				case AnatomyDataCounterStore.DataType.truncus_flexion_extension:
					name = "躯干_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.truncus_rotation:
					name = "躯干_旋转";
					break;
				case AnatomyDataCounterStore.DataType.truncus_latexion:
					name = "躯干_侧屈";
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_flexion_extension:
					name = "左肩关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_medial_lateral:
					name = "左肩关节_内旋/外旋";
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_adduction_abduction:
					name = "左肩关节_内收/外展";
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_horizontal_adduction_abduction:
					name = "左肩关节_水平_内收/外展";
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_flexion_extension:
					name = "右肩关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_medial_lateral:
					name = "右肩关节_内旋/外旋";
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_adduction_abduction:
					name = "右肩关节_内收/外展";
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_horizontal_adduction_abduction:
					name = "右肩关节_水平_内收/外展";
					break;
				case AnatomyDataCounterStore.DataType.left_elbow_flexion_extension:
					name = "左肘关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.right_elbow_flexion_extension:
					name = "右肘关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.left_forearm_pronation_supination:
					name = "左前臂_旋前/旋后";
					break;
				case AnatomyDataCounterStore.DataType.right_forearm_pronation_supination:
					name = "右前臂_旋前/旋后";
					break;
				case AnatomyDataCounterStore.DataType.left_wrist_flexion_extension:
					name = "左腕关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.left_wrist_ulnar_radial:
					name = "左腕关节_尺偏/桡偏";
					break;
				case AnatomyDataCounterStore.DataType.right_wrist_flexion_extension:
					name = "右腕关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.right_wrist_ulnar_radial:
					name = "右腕关节_尺偏/桡偏";
					break;
				case AnatomyDataCounterStore.DataType.left_hip_flexion_extension:
					name = "左髋关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.left_hip_medial_lateral:
					name = "左髋关节_内旋/外旋";
					break;
				case AnatomyDataCounterStore.DataType.left_hip_adduction_abduction:
					name = "左髋关节_内收/外展";
					break;
				case AnatomyDataCounterStore.DataType.right_hip_flexion_extension:
					name = "右髋关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.right_hip_medial_lateral:
					name = "右髋关节_内旋/外旋";
					break;
				case AnatomyDataCounterStore.DataType.right_hip_adduction_abduction:
					name = "右髋关节_内收/外展";
					break;
				case AnatomyDataCounterStore.DataType.left_knee_flexion_extension:
					name = "左膝关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.right_knee_flexion_extension:
					name = "右膝关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.left_ankle_flexion_extension:
					name = "左踝关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.left_ankle_inversion_eversion:
					name = "左踝关节_内翻外翻";
					break;
				case AnatomyDataCounterStore.DataType.right_ankle_flexion_extension:
					name = "右踝关节_屈伸";
					break;
				case AnatomyDataCounterStore.DataType.right_ankle_inversion_eversion:
					name = "右踝关节_内翻外翻";
					break;
				default:
					name = string.Empty;
					break;
			}
			return name;
		}
		/// <summary>
		/// Returns an English label for the same DataType values. Each string is spelled exactly
		/// like the enum member in its case label, and an unlisted type yields an empty string.
		/// </summary>
		public static string GetCounterEnglishName(AnatomyDataCounterStore.DataType type)
		{
			string name = string.Empty;
			switch (type)
			{
				case AnatomyDataCounterStore.DataType.head_flexion_extension:
					name = "head_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.head_rotation:
					name = "head_rotation";
					break;
				case AnatomyDataCounterStore.DataType.head_latexion:
					name = "head_latexion";
					break;
				case AnatomyDataCounterStore.DataType.truncus_flexion_extension:
					name = "truncus_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.truncus_rotation:
					name = "truncus_rotation";
					break;
				case AnatomyDataCounterStore.DataType.truncus_latexion:
					name = "truncus_latexion";
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_flexion_extension:
					name = "left_shoulder_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_medial_lateral:
					name = "left_shoulder_medial_lateral";
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_adduction_abduction:
					name = "left_shoulder_adduction_abduction";
					break;
				case AnatomyDataCounterStore.DataType.left_shoulder_horizontal_adduction_abduction:
					name = "left_shoulder_horizontal_adduction_abduction";
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_flexion_extension:
					name = "right_shoulder_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_medial_lateral:
					name = "right_shoulder_medial_lateral";
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_adduction_abduction:
					name = "right_shoulder_adduction_abduction";
					break;
				case AnatomyDataCounterStore.DataType.right_shoulder_horizontal_adduction_abduction:
					name = "right_shoulder_horizontal_adduction_abduction";
					break;
				case AnatomyDataCounterStore.DataType.left_elbow_flexion_extension:
					name = "left_elbow_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.right_elbow_flexion_extension:
					name = "right_elbow_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.left_forearm_pronation_supination:
					name = "left_forearm_pronation_supination";
					break;
				case AnatomyDataCounterStore.DataType.right_forearm_pronation_supination:
					name = "right_forearm_pronation_supination";
					break;
				case AnatomyDataCounterStore.DataType.left_wrist_flexion_extension:
					name = "left_wrist_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.left_wrist_ulnar_radial:
					name = "left_wrist_ulnar_radial";
					break;
				case AnatomyDataCounterStore.DataType.right_wrist_flexion_extension:
					name = "right_wrist_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.right_wrist_ulnar_radial:
					name = "right_wrist_ulnar_radial";
					break;
				case AnatomyDataCounterStore.DataType.left_hip_flexion_extension:
					name = "left_hip_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.left_hip_medial_lateral:
					name = "left_hip_medial_lateral";
					break;
				case AnatomyDataCounterStore.DataType.left_hip_adduction_abduction:
					name = "left_hip_adduction_abduction";
					break;
				case AnatomyDataCounterStore.DataType.right_hip_flexion_extension:
					name = "right_hip_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.right_hip_medial_lateral:
					name = "right_hip_medial_lateral";
					break;
				case AnatomyDataCounterStore.DataType.right_hip_adduction_abduction:
					name = "right_hip_adduction_abduction";
					break;
				case AnatomyDataCounterStore.DataType.left_knee_flexion_extension:
					name = "left_knee_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.right_knee_flexion_extension:
					name = "right_knee_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.left_ankle_flexion_extension:
					name = "left_ankle_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.left_ankle_inversion_eversion:
					name = "left_ankle_inversion_eversion";
					break;
				case AnatomyDataCounterStore.DataType.right_ankle_flexion_extension:
					name = "right_ankle_flexion_extension";
					break;
				case AnatomyDataCounterStore.DataType.right_ankle_inversion_eversion:
					name = "right_ankle_inversion_eversion";
					break;
				default:
					name = string.Empty;
					break;
			}
			return name;
		}
		#endregion

		/// <summary>
		/// Lists the joint groups measured above, with None first so that the default value 0 means
		/// no joint. Each other member corresponds to one GetRom method in this class.
		/// </summary>
		public enum ROMBone
		{
			None,
			head,
			truncus,
			left_shoulder,
			right_shoulder,
			left_elbow,
			right_elbow,
			left_forearm,
			right_forearm,
			left_wrist,
			right_wrist,
			left_hip,
			right_hip,
			left_knee,
			right_knee,
			left_ankle,
			right_ankle,
		}
	}
}
