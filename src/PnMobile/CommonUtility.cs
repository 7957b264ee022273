/*
 * Static helpers for scene lookups and conversions: recursive search for a named object or a
 * component, colour building, bulk activation, and picking a usable camera. Others encode an
 * object's place under a parent as a sibling-index path and decode it back, copy bytes within
 * bounds, and test UI rectangles in screen space. The rest convert IPv4 addresses between text and
 * integers and pack vectors and quaternions into float arrays.
 */
using System;
using UnityEngine;

namespace PnMobile{
	public class CommonUtility
	{
	    public static Texture2D temploaded = null;
        public static GameObject FindChild(GameObject father , string name)
	        {
	         GameObject tempFather1 = null;
	         int count1 = father.transform.childCount;

	         // Depth-first search that checks father itself before its children and returns the
	         // first match, or null.
	         if (father.name == name)
		         {
	              tempFather1 = father;
		          return father;
	             }

	         for( int i = 0 ; i < count1 ; i++)
	             {
		          tempFather1 = FindChild( father.transform.GetChild(i).gameObject, name );
		          if (tempFather1 != null)
		              {
			           break;
		              }
	             }
	         return tempFather1;
	        }

        public static T FindComponentInChild<T>( GameObject father )
	        {
	         int count1 = father.transform.childCount;

	         T rComponent = default(T);
	         // Same order as FindChild: father's own component first, then each child subtree in
	         // sibling order.
	         T p = father.GetComponent<T>();
	         if ( p != null )
	            {
	             rComponent = p;
	             return p;
	            }

	         for( int i = 0 ; i < count1 ; i++)
	             {
	              T temp = FindComponentInChild<T>(father.transform.GetChild(i).gameObject);
	              if (temp != null)
	                 {
	                  rComponent = temp;
	                  break;
	                 }
	             }

	         return rComponent;
	        }

        //创建颜色
        public static Color NewColor( float r, float g, float b, float a = 1f)
	        {
	         // Values above 1 are read as 0-255 channels, so NewColor(255, 128, 0) gives (1,
	         // 0.502, 0, 1). Exactly 1 stays full intensity. Each channel is checked on its own,
	         // so the two scales can be mixed.
	         if (r > 1f)
	             r = r / 255;//color／255=255中的第几个数 
	         if (g > 1f)
	             g = g / 255;
	         if (b > 1f)
	             b = b / 255;
	         if (a > 1f)
	             a = a / 255;

	         Color c = new Color(r, g, b, a);//创建一种颜色
	         return c;
	        }

        //设置激活
	    public static void SetMulActive (params GameObject[] objs)
	        {
	         for( int i = 0 ; i < objs.Length ; i++)
	             {
	              objs[i].SetActive( true );
	             }
	        }

        //设置非激活
	    public static void SetMulInActive ( params GameObject[] objs )
	        {
	         for( int i = 0 ; i < objs.Length ; i++)
	             {
	              objs[i].SetActive( false );
	             }
	        }

        public static Camera GetMainCamera()
	        {
	         Camera mainCamera = Camera.main;

	         // Falls back to the first active camera with depth 0; if none qualifies, Camera.main
	         // is returned as it is, which may be null or inactive.
	         if (mainCamera == null || !mainCamera.gameObject.activeInHierarchy || mainCamera.depth != 0)
	            {
	             //---------------------| 获取不为Inactive并深度为0的摄像机
	          for ( int i = 0; i < Camera.allCamerasCount; i++ )
		          {
	              Camera c = Camera.allCameras[i];
	              if ( c.gameObject.activeInHierarchy && c.depth == 0)
		              {
	               mainCamera = c;
	               break;
	              }
	          }
	        }
	        return mainCamera;
	       }

        //当前笔触在父类下的位置
        public static string GetTreeLocationStr(GameObject parentObj, GameObject selfObj)
	        {
	         if (parentObj == null || selfObj == null)
		        return string.Empty;

	         // Walks from selfObj up to parentObj, appending each sibling index, so the path reads
	         // from the leaf upward. If self is child 2 of a node that is child 0 of parentObj,
	         // the result is "_2_0". An empty string means self is parent, and if parentObj is not
	         // an ancestor the walk stops at the root.
	         string result = string.Empty;
	         Transform parentTrs = parentObj.transform;
	         Transform selfTrs = selfObj.transform;
	         //---------------------| 从自己 向上 循环找父对象下的对象
	         for (Transform p = selfTrs; p != parentTrs && p != null; p = p.parent)
	             {
	              int i = p.GetSiblingIndex();
	              result += "_" + i;        //---------------------| 未来查找时从后向前遍历找位置
	             }

	         return result;
	        }

        public static GameObject GetObjByTreeLocation(GameObject parentObj, string treeStr)
	        {
	         if (parentObj == null)
	             return null;
	    Transform trsTemp = parentObj.transform;
            //---------------------| 后面 的先于 前面 进行查找,即按角边顺序
	         string[] indexArr = treeStr.Split('_');
	    for ( int i = indexArr.Length - 1; i >= 0 ; i-- )
		         {
	               string s = indexArr[i];
	               int index = -1;
	               if ( int.TryParse(s, out index))
	                    {
	                     if ( trsTemp.childCount <= index )
	                         {
	                         return null;
	                         }

	        trsTemp = trsTemp.GetChild( index );
	                    }
                }
         return trsTemp.gameObject;
        }

        public static void ByteArrayCopy(byte[] src,int srcPos,byte[] dest,int destPos,int len)
	        {
	         // Copies at most len bytes and stops silently at the end of either array, so an
	         // oversized len truncates instead of throwing.
	         for ( int sIdx = srcPos, dIdx = destPos; sIdx < src.Length && sIdx < srcPos + len 
	             && dIdx < dest.Length && dIdx < destPos + len; sIdx++, dIdx++)
	             {
	              dest[dIdx] = src[sIdx];
	             }
	        }

        public static Rect GetSpaceRect(Canvas canvas, RectTransform rect, Camera camera)
	        {
	         Rect r = rect.rect;

	         Vector3 pos = GetSpacePos(rect, canvas, camera);

	         // Scales the local rect by lossyScale and shifts it by the pivot's screen position,
	         // giving a screen-space rectangle.
	         r.x = r.x * rect.lossyScale.x + pos.x;
	         r.y = r.y * rect.lossyScale.y + pos.y;

	         r.width = r.width * rect.lossyScale.x;
	         r.height = r.height * rect.lossyScale.y;

	         return r;
	        }

	static Vector3 GetSpacePos(RectTransform rect, Canvas canvas, Camera camera)
	        {
	         // On an overlay canvas, world coordinates already are screen pixels, so no camera
	         // conversion is needed.
	         if( canvas.renderMode == RenderMode.ScreenSpaceOverlay )
	             {
	              return rect.position;
	             }

	         return camera.WorldToScreenPoint(rect.position);
	        }

        public static bool RectContainsScreenPoint(Vector3 point, Canvas canvas, RectTransform rect, Camera camera)
	        {
	         // Non-overlay canvases defer to RectTransformUtility with the given camera; only
	         // overlay canvases use the rectangle computed by GetSpaceRect.
	         if( canvas.renderMode != RenderMode.ScreenSpaceOverlay )
	            {
	             return RectTransformUtility.RectangleContainsScreenPoint(rect, point, camera);
	            }

	         return GetSpaceRect(canvas, rect, camera).Contains(point);
	        }

        //设备IP地址转换
	    public static string IpToString( uint intIPAddress )
	        {
         byte[] bytes = BitConverter.GetBytes( intIPAddress );
         return String.Format( "{0}.{1}.{2}.{3}", bytes[0], bytes[1], bytes[2], bytes[3] );
	        }

        //设备IP再转换
	    public static uint IpToInt( string ip )
	        {
	    string[] tmp = ip.Split( '.' );
            return (uint)( uint.Parse( tmp[0] ) | uint.Parse( tmp[1] ) << 8 | uint.Parse( tmp[2] ) << 16 | uint.Parse( tmp[3] ) << 24 );
	        }

        //四元组转浮点数组
	    public static void SetQToFArray(ref float[] dest, Quaternion q,int offset,bool xyzw = true)
	        {
	  // Writes four floats from offset in x,y,z,w order, or w,x,y,z when xyzw is false; dest needs
	  // at least offset+4 elements.
	  if ( xyzw )
	         {
	         dest[offset + 0] = q.x;
	         dest[offset + 1] = q.y;
	         dest[offset + 2] = q.z;
	         dest[offset + 3] = q.w;
            }
         else
	        {
	         dest[offset + 0] = q.w;
	         dest[offset + 1] = q.x;
	         dest[offset + 2] = q.y;
	         dest[offset + 3] = q.z;
	        }
	        }

        //向量转浮点数组
	    public static void SetVToFArray(ref float[] dest, Vector3 v, int offset)
	        {
	         // dest needs at least offset+3 elements, filled in x,y,z order.
	         dest[offset + 0] = v.x;
	         dest[offset + 1] = v.y;
	         dest[offset + 2] = v.z;
	        }
	}//class end
}//namespace PnMobile
