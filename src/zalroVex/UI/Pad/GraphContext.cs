/*
 * Keeps the graph panels' current selections on one MonoSingleton, so the panels share them and
 * learn of changes through Messenger events. The events carry no arguments, so a listener reads
 * the new value back from this instance. Broadcasts use the mode that does not require a listener,
 * so a value can change while no panel is listening.
 */
using Client.Utils;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Shared state of the graph panels. Property setters broadcast when the value changes; the
    /// Set methods change the value silently, for callers that refresh the panels themselves.
    /// </summary>
    public class GraphContext : MonoSingleton<GraphContext>
    {
        public const string M_EVT_CURRENT_GRAPHMENUTYPE_CHANGED = "m_evt_current_graphmenutype_change";
        public const string M_EVT_SIMPLESHOWTYPE_CHANGED = "m_evt_simpleshowtype_change";
        public const string M_EVT_COMPARE_SHOWTYPE_CHANGED = "m_evt_compare_showtype_change";
        public const string M_EVT_SELECT_GRAPH_TABLEID_CHANGED = "m_evt_select_graph_tableId_change";
        public const string M_EVT_REFESH_CENTER_GRAPH_OVER = "m_evt_refesh_center_graph_over";

        /// <summary>
        /// All selections start at None, and _selectGraphTableId starts at TableType's default
        /// value.
        /// </summary>
        private GraphMenuType _currentGraphMenuType = GraphMenuType.None;
        private GraphType _currentGraphType = GraphType.None;
        private SimpleShowType _currentSimpleShowType = SimpleShowType.None;
        private CompareShowType _currentCompareShowType = CompareShowType.None;
        private TableType _selectGraphTableId;

        /// <summary>
        /// A plain field: changing it raises no event.
        /// </summary>
        public int SelectCompareOrderNumber;

        public GraphMenuType CurrentGraphMenuType
        {
            get { return _currentGraphMenuType; }
            set
            {
                // The comparison comes first, so two equal assignments in a row give only one
                // broadcast.
                if (_currentGraphMenuType != value)
                {
                    _currentGraphMenuType = value;
                    Messenger.Broadcast(M_EVT_CURRENT_GRAPHMENUTYPE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }

        /// <summary>
        /// Read-only: it can change only through SetCurrentGraphType, which never broadcasts.
        /// </summary>
        public GraphType CurrentGraphType
        {
            get { return _currentGraphType; }
        }

        public void SetCurrentGraphType(GraphType type)
        {
            _currentGraphType = type;
        }

        public SimpleShowType CurrentSimpleShowType
        {
            get { return _currentSimpleShowType; }
            set
            {
                if (_currentSimpleShowType != value)
                {
                    _currentSimpleShowType = value;
                    Messenger.Broadcast(M_EVT_SIMPLESHOWTYPE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }

        public void SetCurrentSimpleShowType(SimpleShowType type)
        {
            // The Set methods update the same field, so a later property assignment of that value
            // sees no change and stays silent.
            _currentSimpleShowType = type;
        }

        public CompareShowType CurrentCompareShowType
        {
            get { return _currentCompareShowType; }
            set
            {
                if (_currentCompareShowType != value)
                {
                    _currentCompareShowType = value;
                    Messenger.Broadcast(M_EVT_COMPARE_SHOWTYPE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }

        public void SetCurrentCompareShowType(CompareShowType type)
        {
            _currentCompareShowType = type;
        }

        public TableType SelectGraphTableId
        {
            get { return _selectGraphTableId; }
            set
            {
                if (_selectGraphTableId != value)
                {
                    _selectGraphTableId = value;
                    Messenger.Broadcast(M_EVT_SELECT_GRAPH_TABLEID_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }

        /// <summary>
        /// Swing graphs are filtered by this mode: the hand graphs while the camera shows the hand
        /// model, the body graphs otherwise.
        /// </summary>
        public ChartShowMode CurrentChartShowMode
        {
            // Computed from CameraMag on every read and never stored, so no event is raised when
            // the camera's body type changes.
            get { return CameraMag.Instance.ShowBodyType == ShowBodyEnum.Hand ? ChartShowMode.Hand : ChartShowMode.Body; }
        }

        public void SendCenterGraphRefeashOverEnvet()
        {
            // Broadcasts on every call, with no change check.
            Messenger.Broadcast(M_EVT_REFESH_CENTER_GRAPH_OVER, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
}
