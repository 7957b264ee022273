/*
 * Creates graph prefabs by type, gives each a numeric key and tracks them by that key. Keys
 * released by RemoveGraph are queued and handed out again before new ones are drawn from a
 * counter. Each graph is placed at an x position derived from its key.
 */
using Client.Utils;
using UnityEngine;
using System.Collections.Generic;


namespace zalroVex.Graph
{
    public class GraphManager : MonoSingleton<GraphManager>
    {
        private int _validKey = 0;

        /// <summary>
        /// Keyed by BaseGraph.Number; holds only graphs created here and not yet removed.
        /// </summary>
        public Dictionary<int, BaseGraph> _graphList = new Dictionary<int, BaseGraph>();

        /// <summary>
        /// Keys released by RemoveGraph, reused oldest first.
        /// </summary>
        private List<int> _freeTimeKey = new List<int>();

        public int initlimit = 7;


        public BaseGraph CreateGraph( GraphType _type )
        {

            // GetInitGraph returns null, so each call instantiates a new prefab. A type other than
            // the three handled leaves g null, and null is returned without touching the key pool.
            BaseGraph g = GetInitGraph( _type );
            if (g == null)
            {
                {
                    if (_type == GraphType.Curve)
                    {
                        var item = ResourceManager.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.PC_CURVEGRAPH3D);
                        g = item.GetComponet<SwingCurveGraph>();
                    }
                    else if (_type == GraphType.Histogram)
                    {
                        var item = ResourceManager.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.PC_HISOGRAMGRAPH3D);
                        g = item.GetComponet<SwingHistogramGraph>();
                    }
                    else if (_type == GraphType.ThreeAxis)
                    {
                        var item = ResourceManager.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.PC_THREEAXIS2D);
                        g = item.GetComponet<ThreeAxisGraph2D>();
                    }
                    if (g != null)
                    {
                        g.Number = GetFreeKey();
                        g.SetState( GraphState.Show );
                        this.transform.AddChild( g.transform );
                        // Graphs sit 50 units apart along x at a height of 10000, so two graphs
                        // with different keys never share a spot.
                        g.transform.position = new Vector3( g.Number * 50f, 10000f, 0 );
                        _graphList.Add( g.Number, g );
                    }
                }
            }
            return g;
        }

        public void RemoveGraph( BaseGraph _swingGraph )
        {
            if (_swingGraph != null)
            {
                if (_graphList.ContainsKey( _swingGraph.Number ))
                {
                    // The key is queued only if the graph was registered; an unknown graph is
                    // destroyed without freeing a key.
                    _freeTimeKey.Add( _swingGraph.Number );
                    _graphList.Remove( _swingGraph.Number );
                }
                Destroy( _swingGraph.gameObject );
            }

        }

        private BaseGraph GetInitGraph( GraphType _type )
        {
            return null;
        }

        public BaseGraph GetUsingGraphByKey( int key )
        {
            if (_graphList.ContainsKey( key ))
            {
                // Only graphs in the Hide or Show state are returned; any other state yields null,
                // as does an unknown key.
                if (_graphList[key].State == GraphState.Hide || _graphList[key].State == GraphState.Show)
                {
                    return _graphList[key];
                }
            }
            return null;
        }

        /// <summary>
        /// 用于标识 Show状态下的图表
        /// </summary>
        /// <returns></returns>
        private int GetFreeKey()
        {
            // -1 means no recycled key was found; counter keys start at 0 and only grow, so -1
            // never collides. Example: after keys 0, 1 and 2 and removal of 1, the next call
            // returns 1 and the one after it returns 3.
            int result = -1;
            if (_freeTimeKey.Count > 0)
            {
                result = _freeTimeKey[0];
                _freeTimeKey.RemoveAt( 0 );
            }
            if (result == -1)
            {
                result = _validKey++;
            }
            return result;
        }

    }
}
