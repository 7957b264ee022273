/*
 * Declares a graph type deriving from BaseGraph that adds no members of its own.
 */
using UnityEngine;

namespace zalroVex.Graph
{
    public class SwingGraph2D : BaseGraph
    {

    }
}
