/*———————————————————————————————
文件名： TestCalculate.cs
文件功能描述：击球数据仪表指标计算
———————————————————————————————*/
using System;
using UnityEngine;
using System.Reflection;

using zalroVex.Data;

namespace zalroVex.Calculate
{
	/// <summary>
	/// Holds gauge calculations as public static methods named after TestGaugeType members. Each
	/// takes hit data and user data as plain objects and returns a float angle or distance.
	/// </summary>
	public class TestCalculate
	{
		public TestCalculate()
		{
		}

		/// <summary>
		/// Looks up a public method of this class whose name equals the gauge type's ToString text
		/// and invokes it statically with data and userData. A gauge with no matching method is
		/// logged and yields 0. The matched method must return float, because the result is unboxed
		/// with a cast.
		/// </summary>
		public static float GetTestGauge(TestGaugeType gaugeType, object data, object userData){

			Type type = typeof(TestCalculate);
			string methodName = gaugeType.ToString();
			MethodInfo methodInfo = type.GetMethod(methodName);
			if (methodInfo != null)
			{
				float value = (float)methodInfo.Invoke(null,new object[] { data,userData});
				return value;
			}
			Debug.LogError("GetTestGauge methodInfo is null " + gaugeType.ToString());
			return 0.0f;
		}

		/// <summary>
		/// Unwraps a per-frame angle across the ±180 seam, carrying state between calls in
		/// lastValue and realLimValue, where 0 means not wrapped. Example: with lastValue 170,
		/// value -170 and realLimValue 0, the jump is 340, so realLimValue and the result become
		/// 190. The next frame, value -160 after -170 (both negative) gives 200. A positive value
		/// following a negative one resets realLimValue to 0 and returns the raw value.
		/// </summary>
		public static float GetBoneRotationY(float value,ref float lastValue,ref float realLimValue)
		{
			float ossimValue = value;
			float realValue = 0f;

			if (realLimValue == 0f)
			{
				//如果上一帧值减去本帧值大于180度则本次值应该是加360度
				if (lastValue - ossimValue >= 180f)
				{
					realLimValue = 360f + ossimValue;
					realValue = realLimValue;
				}
				else if (lastValue - ossimValue <= -180f)
				{
					realLimValue = -360f + ossimValue;
					realValue = realLimValue;
				}
				else
				{
					realValue = ossimValue;
				}
			}
			else if (realLimValue >= 180f)
			{
				if (lastValue < 0f && ossimValue > 0f)
				{
					realLimValue = 0f;
					realValue = ossimValue;
				}

				if (lastValue < 0f && ossimValue < 0f)
				{
					realLimValue = 360f + ossimValue;
					realValue = realLimValue;
				}
			}
			else if (realLimValue <= -180f)
			{
				if (lastValue > 0f && ossimValue < 0f)
				{
					realLimValue = 0f;
					realValue = ossimValue;
				}

				if (lastValue > 0f && ossimValue > 0f)
				{
					realLimValue = -360f + ossimValue;
					realValue = realLimValue;
				}
			}

			// Stores the raw angle, not the unwrapped one, so the next call compares raw values.
			lastValue = ossimValue;

			return value = realValue;
		}

		//握杆时间为0时表示右手执杆 假设y轴左边是负右边是正
		//Right_Shoulder：顶部位置肩部旋转指标-头的侧转
		public static float HeadTurn(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// Signed horizontal heading of the Head direction. Vector3.Angle on the XZ projection
			// gives 0 to 180 degrees and x supplies the sign: (1,0,1) gives 45 and (-1,0,1) gives
			// -45.
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.Head, Vector3.forward);
			angle = Vector3.Angle(new Vector3(direction.x,0,direction.z),Vector3.forward);
			angle = direction.x > 0 ? angle : -angle;

			return angle;
		}
		
		//Pc56：顶部位置Shoulder-Pelvis Middle指標-脊柱侧屈指标
		public static float SpineTurn(object data,object userData)
		{
			float angle = 0f;

			HitData hitData = (HitData)data;
			// Same signed XZ heading as HeadTurn, taken for Spine2.
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.Spine2, Vector3.forward);
			angle = Vector3.Angle(new Vector3(direction.x,0,direction.z),Vector3.forward);
			angle = direction.x > 0 ? angle : -angle;
			
			return angle;
		}
		
		//Pc55：顶部位置 Pelvis indicator Ctrl_100-盆骨转指标
		public static float PelvisTurn(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// Same signed XZ heading, taken for Hips.
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.Hips, Vector3.forward);
			angle = Vector3.Angle(new Vector3(direction.x,0,direction.z),Vector3.forward);
			angle = direction.x > 0 ? angle : -angle;
			
			return angle;
		}
		
		//Pc57：顶部位置Knee-tracking indicator-左右膝侧转指标
		public static float KneesTurn(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// Direction runs from skeletonsData element 5 to element 2, and its XZ projection is
			// measured against right. The result is negated when z is zero or positive: (1,0,-1)
			// gives 45 and (1,0,1) gives -45.
			Vector3 targetPosition = hitData.skeletonsData[5].position;
			Vector3 sourcePosition = hitData.skeletonsData[2].position;
			
			Vector3 direction = sourcePosition - targetPosition;
			angle = Vector3.Angle(new Vector3(direction.x,0,direction.z),Vector3.right);
			angle = direction.z < 0 ? angle : -angle;
			
			return angle;
		}
		
		//Pc58：顶部位置盆骨前/后屈 Pelvis indicator Ctrl_Rz-盆骨前/后倾指标
		public static float PelvicTilt(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.Hips, Vector3.forward);
			// Projects onto the YZ plane and measures from forward, giving a positive angle when
			// the direction points down: (0,-1,1) gives 45.
			angle = Vector3.Angle(new Vector3(0,direction.y,direction.z),Vector3.forward);
			angle = direction.y < 0 ? angle : -angle;
			
			return angle;
		}
		
		//Right_Shoulder-顶部位置双肩侧向倾斜指标
		public static float ShoulderSideBend(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// Direction from element 12 to element 8, measured in the XY plane against right and
			// positive when it points down.
			Vector3 targetPosition = hitData.skeletonsData[12].position;
			Vector3 sourcePosition = hitData.skeletonsData[8].position;
			
			Vector3 direction = sourcePosition - targetPosition;
			angle = Vector3.Angle(new Vector3(direction.x,direction.y,0),Vector3.right);
			angle = direction.y < 0 ? angle : -angle;
			
			return angle;
		}
		
		//脊柱侧向倾斜-Pc59：顶部位置 Shoulder-Pelvis Middle-脊柱侧向倾斜指标
		public static float SpineSideBend(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// XY-plane tilt of Spine2 against right, positive when the direction points down.
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.Spine2, Vector3.right);
			angle = Vector3.Angle(new Vector3(direction.x,direction.y,0),Vector3.right);
			angle = direction.y < 0 ? angle : -angle;
			
			return angle;
		}
		
		//Left_Side-顶部位置盆骨侧倾指标-握杆时间为0表示左则打击手握杆 否则右手打击手握杆
		public static float PelvisSideBend(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// Same XY-plane measure as SpineSideBend, taken for Hips.
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.Hips, Vector3.right);
			angle = Vector3.Angle(new Vector3(direction.x,direction.y,0),Vector3.right);
			angle = direction.y < 0 ? angle : -angle;
			
			return angle;
		}
		
		//Pc50：顶部位置Right Leg indicator-右腿准垂直指标
		public static float RightLegVerticalAngle(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// Angle between the direction and its own horizontal projection, which is its
			// elevation from the XZ plane in 0 to 90 degrees. It is negated unless y is positive,
			// so (0,-1,1) gives -45.
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.RightUpLeg, Vector3.down);
			angle = Vector3.Angle(direction,new Vector3(direction.x,0,direction.z));
			angle = direction.y > 0 ? angle : -angle;
			
			return angle;
		}
		
		//Left Leg indicator-左腿准垂直指标
		public static float LeftLegVerticalAngle(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// Same computation as RightLegVerticalAngle, for LeftUpLeg.
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.LeftUpLeg, Vector3.down);
			angle = Vector3.Angle(direction,new Vector3(direction.x,0,direction.z));
			angle = direction.y > 0 ? angle : -angle;
			
			return angle;
		}
		
		//Pc49：顶部位置脊柱倾斜指标
		public static float SpineTilt(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// Identical computation to SpineSideBend.
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.Spine2, Vector3.right);
			angle = Vector3.Angle(new Vector3(direction.x,direction.y,0),Vector3.right);
			angle = direction.y < 0 ? angle : -angle;
			
			return angle;
		}
		
		//右肩关节旋转90/90//右肩关节旋转90-90
		public static float RightShoulder9090Rotate(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// Projects the forearm direction onto the YZ plane and measures from forward, positive
			// when y is positive. The left arm below uses left as its reference axis.
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.RightForeArm, Vector3.right);
			angle = Vector3.Angle(new Vector3(0,direction.y,direction.z),Vector3.forward);
			angle = direction.y > 0 ? angle : -angle;
			
			return angle;
		}
		
		//左肩关节旋转90-90
		public static float LeftShoulder9090Rotate(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.LeftForeArm, Vector3.left);
			angle = Vector3.Angle(new Vector3(0,direction.y,direction.z),Vector3.forward);
			angle = direction.y > 0 ? angle : -angle;
			
			return angle;
		}
		
		//右腿旋转
		public static float RightLegTurn(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// Same computation as RightLegVerticalAngle.
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.RightUpLeg, Vector3.down);
			angle = Vector3.Angle(direction,new Vector3(direction.x,0,direction.z));
			angle = direction.y > 0 ? angle : -angle;
			
			return angle;
		}
		
		//左腿旋转
		public static float LeftLegTurn(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			// Same computation as LeftLegVerticalAngle.
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.LeftUpLeg, Vector3.down);
			angle = Vector3.Angle(direction,new Vector3(direction.x,0,direction.z));
			angle = direction.y > 0 ? angle : -angle;
			
			return angle;
		}
		
		//臀部旋转
		public static float HipRotation(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			Vector3 direction = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.Hips, Vector3.forward);
			// Unsigned XZ angle from forward, 0 to 180; PelvisTurn adds a sign from x, this does
			// not.
			angle = Vector3.Angle(new Vector3(direction.x,0,direction.z),Vector3.forward);
			
			return angle;
		}

		//握杆时间为0时表示右手执杆 假设y轴左边是负右边是正
		//背摆角度：最大背摆时的肘部和肩部的角度（最后一个关键帧静止动作时的角度，值越小越好）
		//PC42-顶部时后臂的背摆-计算所有关键帧然后取最大角度
		public static float ForeArmBackSwing(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			UserInfo userInfo = (UserInfo)userData;
			// grasp_ClubeStyle picks skeletonsData element 10 or 14, and that element's Euler
			// rotation applied to down gives the arm direction.
			Vector3 upArm = userInfo.userBaseInfo.grasp_ClubeStyle ?  //判断是否右手
							Quaternion.Euler(hitData.skeletonsData[10].rotation) * Vector3.down:
							Quaternion.Euler(hitData.skeletonsData[14].rotation) * Vector3.down;
			Vector3 upArmProj = new Vector3(upArm.x,0,upArm.z);
			
			// An exactly vertical arm has a zero horizontal projection, so these two cases are set
			// directly instead of measured.
			if(upArm == Vector3.down){
				angle =  -90f;
			}else if(upArm == Vector3.up){
				angle =  90f;
			}else{
				angle = Vector3.Angle(upArm.normalized,upArmProj.normalized);
			}
			
			// Other directions give 0 to 90 from the horizontal, negated when the arm points
			// upward.
			angle = upArm.y > 0 ? -angle : angle;
			
			return angle;
		}

		//试击表头部时间指标的
		//PC43-顶部时骨盆旋转指标-计算所有关键帧然后取最大角度
		public static float HipSpeed(object data,object userData)
		{
			float angle = 0f;
			
			HitData hitData = (HitData)data;
			UserInfo userInfo = (UserInfo)userData;
			Vector3 rootRot = hitData.skeletonsData[0].rotation;
			// Unsigned XZ angle between the Hips direction and right or left, chosen by
			// grasp_ClubeStyle, ranging 0 to 180.
			Vector3 hipsRot = HitDataCalculate.getSkeletonDirection(hitData, SkeletonType.Hips,userInfo.userBaseInfo.grasp_ClubeStyle ? Vector3.right : Vector3.left);
			angle = Vector3.Angle(new Vector3(hipsRot.x,0,hipsRot.z),userInfo.userBaseInfo.grasp_ClubeStyle ? Vector3.right : Vector3.left);
			
			return angle;
		}

		public static float PelvisSway(object data,object userData)
		{
			float distance = 0f;

			HitData hitData = (HitData)data;
			UserInfo userInfo = (UserInfo)userData;
			Vector3 startPosition = hitData.skeletonsData[0].position;
			Vector3 legPosition1 = hitData.skeletonsData[6].position;
			Vector3 legPosition2  = hitData.skeletonsData[3].position;

			// Midpoint of elements 6 and 3 minus element 0, along x only, scaled by 1000. Example:
			// x values 0.10 and 0.20 give midpoint 0.15, and with element 0 at 0.12 the result is
			// 30.
			distance = ((legPosition1 + (legPosition2 - legPosition1) / 2.0f).x - startPosition.x) * 1000;

			// Negated when grasp_ClubeStyle is false, so the example above would give -30.
			if(!userInfo.userBaseInfo.grasp_ClubeStyle){
				distance = -distance;
			}

			return distance;
		}
	}
}
