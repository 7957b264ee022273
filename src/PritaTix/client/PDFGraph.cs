/*
 * Shows one of two graph panels: panel 1 as a curve using graph table entry 1, panel 2 as a
 * histogram comparison using entry 12. Each refresh destroys the panel's old content, reloads its
 * table row, rebuilds widget and camera settings, then plots swing data if any.
 */
using UnityEngine;
using zalroVex.UI.Pad;
using Client.TableConversion;

namespace PritaTix.client {
	public class PDFGraph : MonoBehaviour {
		public ScrollCurveGraphItem _item1;
		public ScrollCurveGraphItem _item2;

		void Start () {
			// The component hides itself on start until other code activates it.
			gameObject.SetActive (false);
		}
		public void RefreshGraph(int n, zalroVex.Data.SwingClubData swingClubData, int index) {
			// Any n other than 1 or 2 hides both panels and draws nothing.
			_item2.gameObject.SetActive (n == 2);
			_item1.gameObject.SetActive (n == 1);

			if (n == 1) {
				RefreshGraph (_item1, swingClubData, 1, GraphGridType.SimpleFull, zalroVex.GraphType.Curve, index);
			} else if (n == 2) {
				RefreshGraph (_item2, swingClubData, 12, GraphGridType.CompareVec, zalroVex.GraphType.Histogram, index);
			}
		}

		public void RefreshGraph(ScrollCurveGraphItem _item, zalroVex.Data.SwingClubData swingClubData, int graphID, GraphGridType type, zalroVex.GraphType graphType, int index){
			_item.Destroy ();

			MT_Data_Graph data = TableManager.Instance.TableGraph.GetElement (graphID);

			_item.initUI (0, data,type,graphType);
			_item.initGraphWidget ();
			_item.RefreashCamreaSettings ();
			// With null data the panel is rebuilt but nothing is plotted.
			if(swingClubData != null){
				_item.UpdateGraph (swingClubData, index);
			}

		}

	}
}
