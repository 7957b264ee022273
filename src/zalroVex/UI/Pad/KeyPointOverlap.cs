/*
 * Groups key points that sit close together on the timeline so their labels can be laid out side
 * by side. CalcOverlapFactor sorts the points by index and records, for each point, its left and
 * right neighbours with their index distance and closeness level. It then walks the sorted list,
 * opening a run whenever a point's right neighbour is within 20 indices and closing it at the
 * first point whose right neighbour is farther away or absent. Each finished run becomes one list,
 * and its members get their position (Left, Center, Right), their place in the run and the run
 * size.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace zalroVex.UI.Pad
{
	public class KeyPointOverlap
	{
		public const int NearCount = 20;
		public const int NearerCount = 10;
		public const int NearestCount = 5;
		public KeyPointOverlap ()
		{
		}
		
		/// <summary>
		/// Example: indices 10, 15, 40, 45 and 100 give the runs [10 Left, 15 Right] and [40 Left,
		/// 45 Right]. Point 100 closes no run and appears in no list, so isolated points are left
		/// out of the result and keep layout None. A run always holds at least two points, because
		/// it opens only when a right neighbour exists, and that neighbour is then added as Right.
		/// </summary>
		public static List<List<OverlapObject>> CalcOverlapFactor(List<KeyPoint> points)
		{
			IOrderedEnumerable<KeyPoint> point = points.OrderBy(item => (item.index));
			KeyPoint[] ps = point.ToArray();

			List<OverlapObject> objs = new List<OverlapObject>();

			for (int i = 0; i < ps.Length; i++)
			{
				
				OverlapObject obj = new OverlapObject();

				if(i == 0)
				{
					obj.current = ps[i];
					obj.left = null;
					obj.right = ps[i + 1];
					obj.rightLev = GetOverlapLevel(obj.current.index, obj.right.index);
					obj.right_near_count = GetNearCount(obj.current.index, obj.right.index);
				}
				else if(i == ps.Length - 1)
				{
					obj.current = ps[i];
					obj.left = ps[i - 1];
					obj.leftLev = GetOverlapLevel(obj.current.index, obj.left.index);
					obj.left_near_count = GetNearCount(obj.current.index, obj.left.index);
					obj.right = null;
				}
				else
				{
					obj.current = ps[i];
					obj.left = ps[i - 1];
					obj.leftLev = GetOverlapLevel(obj.current.index, obj.left.index);
					obj.left_near_count = GetNearCount(obj.current.index, obj.left.index);
					obj.right = ps[i + 1];
					obj.rightLev = GetOverlapLevel(obj.current.index, obj.right.index);
					obj.right_near_count = GetNearCount(obj.current.index, obj.right.index);
				}

				objs.Add(obj);
			}

			List<List<OverlapObject>> multiObjs = new List<List<OverlapObject>>();
			List<OverlapObject> list = null;

			for (int i = 0; i < objs.Count; i++)
			{
				var obj = objs[i];
				// Only the right-hand level decides grouping here; the left-hand level and
				// distance are stored but not read in this method.
				if(obj.right == null || obj.rightLev == OverlapLevel.None)
				{
					if(list != null)
					{
						obj.layout = OverlapLayout.Right;
						list.Add(obj);
						multiObjs.Add(list);
						list = null;
					}
					continue;
				}
				
				if(list == null)
				{
					list = new List<OverlapObject>();
					// Left is set when the run opens; the Center assignment below leaves it as is.
					obj.layout = OverlapLayout.Left;
				}
				
				list.Add(obj);
				
				if(i == objs.Count - 1)
				{
					obj.layout = OverlapLayout.Right;
					multiObjs.Add(list);
				}
				else if(obj.layout != OverlapLayout.Left)
				{
					obj.layout = OverlapLayout.Center;
				}
			}
			
			for (int i = 0; i < multiObjs.Count; i++)
			{
				List<OverlapObject> col_objs = multiObjs[i];
				int collect_count = col_objs.Count;
				for (int j = 0; j < col_objs.Count; j++)
				{
					col_objs[j].collect_index = j;
					col_objs[j].collect_count = collect_count;
				}
			}
			
			return multiObjs;
		}

		/// <summary>
		/// A distance under 5 is Nearest, under 10 is Nearer, under 20 is Near, and anything else
		/// is None; for example, 12 apart gives Near and 20 apart gives None.
		/// </summary>
		private static OverlapLevel GetOverlapLevel(int frame1, int frame2)
		{
			int frameDis = Mathf.Abs(frame2 - frame1);
			OverlapLevel level = OverlapLevel.None;
			if(frameDis < 5)
			{
				level = OverlapLevel.Nearest;
			}
			else if(frameDis < NearerCount)
			{
				level = OverlapLevel.Nearer;
			}
			else if(frameDis < NearCount)
			{
				level = OverlapLevel.Near;
			}
			return level;
		}
		
		private static int GetNearCount(int frame1, int frame2)
		{
			return Mathf.Abs(frame2 - frame1);
		}
		
		public enum OverlapLayout
		{
			None,
			Left,
			Center,
			Right,
		}
		
		public class OverlapObject
		{
			public OverlapLayout layout;
			public KeyPoint current;

			public KeyPoint left;
			public OverlapLevel leftLev;
			public int left_near_count;

			public KeyPoint right;
			public OverlapLevel rightLev;
			public int right_near_count;
			
			public CollectionType collectionType;
			public int collect_index;
			public int collect_count;

			public OverlapObject ()
			{
			}
		}

		public enum CollectionType
		{
			None,
			Two,
			Threee,
			Four,
			Five
		}

		public enum OverlapSide
		{
			None,
			Left,
			Right
		}
		//咬合层级
		public enum OverlapLevel
		{
			None,
			Near,
			Nearer,
			Nearest
		}
	}
}
