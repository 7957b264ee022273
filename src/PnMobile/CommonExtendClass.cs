/*
 * Unity extension methods used as shortcuts on quaternions, transforms and game objects. They
 * normalise and zero-test quaternions, find descendants by name, reparent with a reset local pose,
 * list or destroy direct children, and compute offsets along local or view-based axes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PnMobile {
    public static class CommonExtendClass {
        //---------------|四元组正规化
        /// <summary>  
        /// 四元组自定义正规化
        /// 详细：我们检查要规范化的四元数的长度。与四元素不同，四元数在理论上应该具有1的长度，这意味着它们是单位四元数。
        /// 然而，由于浮点误差，当应用许多连续旋转时，这种长度可能漂移得很远。规范化四元数可确保它们远离溢出和其他问题
        /// </summary>  
        public static Quaternion NormallizeCustom ( this Quaternion q )
	        {
	         // Treats the quaternion as a plain 4-vector; Vector4.normalized returns the zero
	         // vector when the length is too small, so a zero quaternion stays zero. Example:
	         // (0,0,0,2) becomes (0,0,0,1).
	         Vector4 Vector4 = new Vector4( q.x, q.y, q.z, q.w );
	         Vector4 = Vector4.normalized;
	         return new Quaternion( Vector4.x, Vector4.y, Vector4.z, Vector4.w );
	        }

        //---------------|归零检测
        public static bool IsZero(this Quaternion q)
	        {
             // float.Epsilon is the smallest positive float, so only components exactly equal to
             // zero pass; 1e-30 already counts as non-zero.
             if (q.x < -float.Epsilon || q.x > float.Epsilon)
	            {
	              return false;
	            }

             if (q.y < -float.Epsilon || q.y > float.Epsilon)
	            {
	              return false;
	            }

             if (q.z < -float.Epsilon || q.z > float.Epsilon)
	            {
	              return false;
	            }

             if (q.w < -float.Epsilon || q.w > float.Epsilon)
	            {
	              return false;
	            }

             return true;
	        }

        //---------------|通过名称查找的子对象
        public static GameObject FindChildCustom ( this Transform trans, string name)
	        {
	         if (name == string.Empty)
		        return null;
	
	         // Passing true includes trans itself and inactive descendants, and the first match in
	         // Unity's returned order wins.
	         foreach (Transform r in trans.GetComponentsInChildren(typeof(Transform), true))
	             {
	              if (r.gameObject.name == name)
		              {
			           return r.gameObject;
		              }
	             }
	
	         return null;
	        }

        public static Transform FindChildTsCustom ( this Transform trans, string name)
	        {
	         if (name == string.Empty)
		        return null;

	         foreach (Transform r in trans.GetComponentsInChildren(typeof(Transform), true))
	             {
	              if (r.gameObject.name == name)
		              {
			           return r;
		              }
	             }

	         return null;
	        }

        //---------------|以局部插槽为父类的计样
        public static void SetParentNoOffset(this Transform trans, Transform parent)
	        {
	         // Passing false keeps local values instead of the world pose; the three resets then
	         // place the child at the parent's origin with the parent's rotation and scale.
	         trans.SetParent(parent, false);	// 父类
	         trans.localPosition = Vector3.zero;// 局部偏移为零
	         trans.localRotation = Quaternion.identity;// 局部旋转为零
	         trans.localScale = Vector3.one;// 局部尺度为1
	        }

        //---------------|获取父类所有子对象的集合
        public static Transform[] GetAllChildrens(this Transform trans)
	        {
	         // Direct children only, in sibling order; grandchildren are not included.
	         Transform[] temp = new Transform[trans.childCount];
	         for (int i = 0; i < trans.childCount; ++i)
	             {
	              temp[i] = trans.GetChild(i);
	             }
	         return temp;
	        }

        //---------------|添加组件
        public static T AddComponentIfNot<T>(this GameObject obj)where T:Component
	        {
	         if (obj.GetComponent<T>() == null)
		        return obj.AddComponent<T>();
		        return obj.GetComponent<T>();
	        }

        //---------------|loocal轴向
        public static Vector3 GetTransformDirOff(this Transform trans, float x,float y,float z)
	        {
	         // Offsets run along this transform's own axes in world space: x=1, y=0, z=2 gives
	         // right plus twice forward.
	         return trans.right * x + trans.up * y + trans.forward * z;
	        }

        public static Vector3 GetPosTransformObjAndDir(this Transform trans, Transform viewTrans, float x, float y, float z)
	        {
	         Vector3 dir = viewTrans.position - trans.position;
	         dir = dir.normalized;
	         // Rotating the view direction 90 degrees about world up gives a sideways axis, and y
	         // is applied along world up rather than the transform's up. If both positions match,
	         // dir is zero and only y moves the point.
	         Vector3 offsetX = Quaternion.Euler(0, 90, 0) * dir;

	         return trans.position + offsetX * x + Vector3.up * y + dir * z;
	        }

       #region Debug
        public static int GetTransformParentCount ( this Transform trans )
	        {
	         // Counts ancestors, so a root transform returns 0 and a grandchild of a root returns
	         // 2.
	         int rInt = 0;
	         while (trans.parent != null)
	             {
	              trans = trans.parent;
	              rInt++;
	             }
	         return rInt;
	        }
	#endregion 

	/// <summary>
	/// 中文：销毁所有子类
	/// </summary>
       public static void DestroyChilds ( this Transform trans )
	        {
	         // Children are gathered into a list first and destroyed afterwards; Object.Destroy
	         // takes effect later, not during this loop.
	         List<GameObject> objs = new List<GameObject>();

	         int count = trans.childCount;
	         for( int i = 0; i < count; i++ )
	             {
	              Transform childTrans = trans.GetChild ( i );
	              objs.Add ( childTrans.gameObject );
	             }

	         foreach( GameObject obj in objs )
	             {
	              UnityEngine.Object.Destroy ( obj );
	             }
	        }//--------------------destory
	}//--------------------class end
}//--------------------namespace end
