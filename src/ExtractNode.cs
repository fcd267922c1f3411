/*
 * Looks up one form-diagram node by its Index field. It outputs that node's location, index, type,
 * neighbouring nodes and edges, and force interval as returned by Node.ExtractNode. Neighbours and
 * edges go out both as geometry and as index lists. When the GS3D input is missing, the component
 * stops before writing any output.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Collections;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public class ExtractNode : GH_Component
    {
        /// <summary>
        /// Assigned from input 0 on each solve and checked for null right after reading.
        /// </summary>
        GS3D threeDGS;
        public ExtractNode() : base("Extract Node", "E. Node", "This component will extract all the underlying data of a single Node", Universal.Plugin(), Universal.SubC_PostProcessor())
        {

        }

        public override GH_Exposure Exposure => GH_Exposure.primary;


        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data from solver", GH_ParamAccess.item);
            // With the default 0, the node whose Index is 0 is extracted.
            pManager.AddIntegerParameter("Node Index", "i", "Node Index", GH_ParamAccess.item, 0);

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {

            pManager.AddPointParameter("Location updated", "Pt", "Location of the node in the final iteration", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Node index", "Index", "Index of a node in 3DGS data", GH_ParamAccess.item);
            pManager.AddTextParameter("Node Type", "Type", "Node type: internal or external", GH_ParamAccess.item);
            pManager.AddPointParameter("Neighboring Nodes", "N-Pts", "Neighboring Nodes that are connected to the particular node through edges", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Neighboring Nodes (i)", "N-Pts(i)", "Indices of Neighboring Nodes in 3DGS data", GH_ParamAccess.list);
            pManager.AddLineParameter("Neighboring Edges", "N-ln", "Neighboring Edges that are connected to the particular node", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Neighboring Edges (i)", "N-ln(i)", "Indices of Neighboring Edges in 3DGS data", GH_ParamAccess.list);
            pManager.AddIntervalParameter("Forces", "bnd.F", "Interval of the force intensities in the neighboring edges", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref threeDGS);
            int iN = 0;
            DA.GetData(1, ref iN);

            // Returning here leaves all eight outputs empty, with only a Blank-level message.
            if (threeDGS == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "3DGS' inout has no data");
                return;
            }

            List<Node> nodes = threeDGS.FormDiagram.Nodes;

            // If the node list is empty, the loop below never runs and this empty node remains as
            // the result.
            Node nodeExtracted = new Node();

            // The search sets nodeExtracted to null for each non-matching node and stops at the
            // first match. Afterwards it holds either the match or null. For example, with node
            // indices [0, 1, 2], iN = 1 gives the second node and iN = 5 gives null.
            foreach (Node n in nodes)
            {
                if (n.Index == iN)
                {
                    nodeExtracted = n;
                    break;
                }
                else
                    nodeExtracted = null;
            }

            // All outputs come from ExtractNode on the chosen node; when no node matched, an empty
            // node stands in for the null left by the search loop.
            (nodeExtracted ?? new Node()).ExtractNode(out Point3d LocationUpdated, out int NodeIndex, out string NodeType, out Point3dList neighboringNodes, out List<int> neighboringNodesIndex, out List<Line> neighboringEdges, out List<int> neighboringEdgesIndex, out Interval forceInterval);

            // Single values and lists are written in registration order. Outputs 3 to 6 are lists,
            // and output 7 is one interval.
            DA.SetData(0, LocationUpdated);
            DA.SetData(1, NodeIndex);
            DA.SetData(2, NodeType);
            DA.SetDataList(3, neighboringNodes);
            DA.SetDataList(4, neighboringNodesIndex);
            DA.SetDataList(5, neighboringEdges);
            DA.SetDataList(6, neighboringEdgesIndex);
            DA.SetData(7, forceInterval);


        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources._3_1_ExtractNode; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("6647f8ce-c0b4-4f9e-babd-24f1cdf5944e"); }
        }
    }
}
