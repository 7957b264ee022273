/*
 * A 2D variant of the swing graph whose overrides do no drawing. SetParam only stores the graph
 * data and Clear only switches to the hidden state. Initialize, UpdateProgress and Destroy have
 * empty bodies.
 */
using zalroVex.Data;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.Graph
{
    public class ThreeAxisGraph2D : SwingGraph2D
    {
        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }

        void OnDestroy()
        {
            Destroy();
        }

        public override void Clear()
        {
            SetState(GraphState.Hide);
        }

        public override void Destroy()
        {
        }

        public override void Initialize()
        {
        }

        public override void SetParam(float axisLineSize, Vector2 size, MT_Data_Graph _graph)
        {
            graphData = _graph;
        }

        public override void UpdateProgress(int index)
        {
        }
    }
}
