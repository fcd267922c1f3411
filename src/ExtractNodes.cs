/*
 * Selects form-diagram nodes from a GS3D input by mode: all, outer, inner, or a list of node
 * indices. It outputs six parallel lists, one entry per selected node. Selection fills _nodes
 * first, and a single loop then asks each entry's ExtractNode2 for all its values and appends one
 * to every list, so outputs stay aligned by position. The neighbour-node and neighbour-edge
 * outputs are text parameters, and each node contributes one string from ExtractNode2 rather than
 * a list of integers.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Collections;
using Rhino.Geometry;

namespace GraphicStatics3D
{
    public class ExtractNodes : GH_Component
    {
        /// <summary>
        /// Assigned from input 0 on each solve and checked for null right after reading.
        /// </summary>
        GS3D threeDGS;
        public ExtractNodes() : base("Extract Nodes", "E. Nodes", "This component will extract all the underlying data of multiple Nodes", Universal.Plugin(), Universal.SubC_PostProcessor())
        {

        }

        public override GH_Exposure Exposure => GH_Exposure.primary;


        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS'", "3DGS'", "3DGS data from solver", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Extract method", "M", "Extract method: [0] all nodes, [1] external nodes, [2] internal nodes, [3] by indices", GH_ParamAccess.item, 0);
            // Used only in mode 3. The default 0 means index mode without wired indices looks up
            // node 0.
            pManager.AddIntegerParameter("Node indices", "i", "Node indices: has affect only when 'Extract method (M)' is set to 3", GH_ParamAccess.list, 0);

            pManager[2].Optional = true;

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Locations updated", "Pts", "Locations of the nodes in the final iteration", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices of nodes", "Index", "Indices of nodes in 3DGS data", GH_ParamAccess.list);
            pManager.AddTextParameter("Node Types", "Type", "Node types: internal or external", GH_ParamAccess.list);
            pManager.AddIntervalParameter("Forces", "bnd.F", "Interval of the force intensities in the neighboring edges", GH_ParamAccess.list);
            pManager.AddTextParameter("Neighboring Nodes (i)", "N-Pts(i)", "Indices of Neighboring Nodes in 3DGS data", GH_ParamAccess.list);
            pManager.AddTextParameter("Neighboring Edges (i)", "N-ln(i)", "Indices of Neighboring Edges in 3DGS data", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref threeDGS);
            int dA = 0;
            DA.GetData(1, ref dA);
            List<int> dI = new List<int>();
            DA.GetDataList(2, dI);

            // Returning here leaves every output empty, with only a Blank-level message.
            if (threeDGS == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "3DGS' inout has no data");
                return;
            }

            List<Node> nodes = threeDGS.FormDiagram.Nodes;

            // Normalises the mode into the range 0 to 3. Negative values are mirrored first, then
            // capped. For example, -1 becomes 1 (external) and 9 becomes 3.
            if (dA < 0)
                dA = Math.Abs(dA);
            if (dA > 3)
                dA = 3;

            // Each list receives exactly one entry per element of _nodes, null slots included.
            Point3dList ptList = new Point3dList();
            List<int> indices = new List<int>();
            List<string> type = new List<string>();
            List<Interval> forceInterval = new List<Interval>();
            List<string> neighbornodes_i = new List<string>();
            List<string> neighborEdges_i = new List<string>();

            List<Node> _nodes = new List<Node>();
            if (dA == 0)
            {
                _nodes.AddRange(nodes);
            }
            else if (dA == 1)
            {
                // Only nodes whose Type is Outer are kept. Nodes of any other type are left out of
                // both mode 1 and mode 2.
                foreach (Node nd in nodes)
                    if (nd.Type == Enumerations.NodeType.Outer)
                        _nodes.Add(nd);
            }
            else if (dA == 2)
            {
                foreach (Node nd in nodes)
                    if (nd.Type == Enumerations.NodeType.Inner)
                        _nodes.Add(nd);
            }
            else if (dA == 3)
            {
                // Each requested index scans the whole node list, and the first match is taken.
                // Request order and duplicates are kept. For example, [2, 2, 50] with no node 50
                // gives [node 2, node 2, null].
                foreach (int dd in dI)
                {
                    bool isvalid = false;
                    foreach (Node nd in nodes)
                        if (nd.Index == dd)
                        {
                            _nodes.Add(nd);
                            isvalid = true;
                            break;
                        }
                    if (!isvalid)
                        _nodes.Add(null);
                }
            }


            // Each selected entry is passed to ExtractNode2; a null placeholder from mode 3 is
            // replaced by an empty node, as the face and polyhedron components fill empty values.
            foreach (Node node in _nodes)
            {
                (node ?? new Node()).ExtractNode2(out Point3d LocationUpdated, out int NodeIndex, out string NodeType, out Interval forceInterval_temp, out string nn_i, out string en_i);
                // Every value from ExtractNode2 is appended together, which keeps the six lists
                // the same length.
                ptList.Add(LocationUpdated);
                indices.Add(NodeIndex);
                type.Add(NodeType);
                forceInterval.Add(forceInterval_temp);
                neighbornodes_i.Add(nn_i);
                neighborEdges_i.Add(en_i);
            }


            // Outputs are written in registration order.
            DA.SetDataList(0, ptList);
            DA.SetDataList(1, indices);
            DA.SetDataList(2, type);
            DA.SetDataList(3, forceInterval);
            DA.SetDataList(4, neighbornodes_i);
            DA.SetDataList(5, neighborEdges_i);


        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources._3_1_ExtractNodes; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("62ddbc7c-df2a-460b-9de9-9a213a039e64"); }
        }
    }
}
