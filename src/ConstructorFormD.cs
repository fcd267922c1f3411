using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using Rhino.Collections;
using System.Drawing;
using System.Linq;
using GraphicStatics3D.Properties;

namespace GraphicStatics3D
{
    /// <summary>
    /// Builds 3DGS solver data for the inverse method from form lines, optional extra nodes and an
    /// enclosing polyhedron. It outputs previews of both diagrams.
    /// </summary>
    public class ConstructorFormD : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ConstructorFormD class.
        /// </summary>
        public ConstructorFormD()
          : base("Constructor for the INVERSE method", "INVERSE",
              "This component will construct 3DGS data for solver from Form Diagram (Lines and Points). This is for the inverse method.",
              Universal.Plugin(), Universal.SubC_Processor())
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "lines", "Lines for recreating edges", GH_ParamAccess.list);
            // Extra nodes are optional, and an empty list adds none.
            pManager.AddPointParameter("Points", "points", "Additional node locations (optional)", GH_ParamAccess.list);
            pManager[1].Optional = true;
            // The brep is the polyhedron that encloses the lines and points.
            pManager.AddBrepParameter("Polyhedron", "polyhedron", "Polyhedron as a brep around lines and points", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Parallel computing", "Parallel", "If true, parallel computing is activated", GH_ParamAccess.item, true);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("3DGS", "3DGS", "3DGS data from constructor", GH_ParamAccess.item);
            pManager.AddBrepParameter("Preview Breps", "prev.B", "Preview of Force Diagram", GH_ParamAccess.list);
            pManager.AddLineParameter("Preview Lines", "prev.L", "Preview of Form Diagram at first iteration", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // inputs
            List<Line> edges = new List<Line>();
            DA.GetDataList(0, edges);
            List<Point3d> addNodes = new List<Point3d>();
            DA.GetDataList(1, addNodes);
            Brep polyhedron = new Brep();
            // This placeholder is replaced by the brep read from the input.
            DA.GetData(2, ref polyhedron);
            bool parallel = true;
            DA.GetData(3, ref parallel);

            // process variables
            Point3dList addNodesPt = new Point3dList();
            // The constructor takes a Point3dList, so the points are copied into one in input
            // order.
            foreach (Point3d pt in addNodes) addNodesPt.Add(pt);

            // Both tolerances come from the plugin-wide settings, so they match the direct
            // constructor and the subdivision components.
            double approxTolerance = GlobalParameters.GetTestDistanceTolerance();
            double minEdgeLen = GlobalParameters.GetMinEdgeLength();

            GS3D gS3D = new GS3D(edges, addNodesPt, polyhedron, approxTolerance, minEdgeLen, parallel, out string logForces);

            List<Brep> breps = new List<Brep>();
            // The force-diagram preview is the brep of every polyhedron in the constructed force
            // diagram.
            foreach (Polyhedron polyhedra in gS3D.ForceDiagram.Polyhedra) breps.Add(polyhedra.Brep);

            List<Line> lines2 = new List<Line>();
            // The form-diagram preview is the line of every constructed edge.
            foreach (Edge e in gS3D.FormDiagram.Edges) lines2.Add(e.Line);

            // outputs
            DA.SetData(0, gS3D);
            DA.SetDataList(1, breps);
            DA.SetDataList(2, lines2);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources._2_1_CIndirect;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("726aa338-3239-4cd5-9fb7-8a20cca0164a");
    }
}
