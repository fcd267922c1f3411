/*
 * Finds the number sliders in the Grasshopper document that holds a component and reads their
 * settings out as single values, lists or data trees. Component_GetDocument gets the document, and
 * GetSliders collects either every slider or only those whose nickname starts with a prefix. The
 * list and tree overloads of GetSliderData call the single-slider overload for each slider in
 * turn, so every output lines up by index with the input list. Failures come back as false with
 * null, NaN or Unset outputs rather than as exceptions.
 */
using System;
using System.Collections.Generic;

using Rhino;
using Rhino.Geometry;

using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace GraphicStatics3D
{
    /// <summary>
    /// Static helpers only, with no instance state, so calls can be made in any order.
    /// </summary>
    public class AA_Grasshopper
    {
        /// <summary>
        /// Get grasshopper document from the component
        /// </summary>
        public static bool Component_GetDocument(IGH_Component component, out GH_Document ghDoc)
        {
            // The out value is set before any return, so a false result always comes with a null
            // document.
            ghDoc = null;
            if (component == null)
                return false;

            // A component that sits in no document yields null here, which is reported as false.
            ghDoc = component.OnPingDocument();
            if (ghDoc == null)
                return false;

            return true;
        }

        /// <summary>
        /// Retrieve all active sliders from grasshopper document
        /// </summary>
        public static bool GetSliders(GH_Document ghDoc, out List<GH_NumberSlider> sliders)
        {
            sliders = null;
            if (ghDoc == null)
                return false;

            sliders = new List<GH_NumberSlider>();
            // Only number sliders are kept, in the order the document lists its active objects.
            foreach (IGH_ActiveObject t in ghDoc.ActiveObjects())
            {
                if (t is GH_NumberSlider)
                {
                    GH_NumberSlider slider = t as GH_NumberSlider;
                    if (slider != null)
                        sliders.Add(slider);
                }
            }
            return true;
        }

        /// <summary>
        /// Retrieve active sliders that start with a prefix from grasshopper document.
        /// The prefix is the starting string in the slider's NickName property.
        /// </summary>
        public static bool GetSliders(GH_Document ghDoc, string prefix, out List<GH_NumberSlider> sliders)
        {
            sliders = null;
            // A null or empty prefix fails with a null list instead of matching every slider.
            if (ghDoc == null || string.IsNullOrEmpty(prefix))
                return false;

            sliders = new List<GH_NumberSlider>();
            foreach (IGH_ActiveObject t in ghDoc.ActiveObjects())
            {
                if (t is GH_NumberSlider)
                {
                    // Nicknames shorter than the prefix can't match, and skipping them keeps
                    // name[i] below in bounds; prefix "Fx" against nickname "F" is skipped here.
                    if (t.NickName.Length < prefix.Length) // if the string of the prefix doesn't fit the string
                    {
                        continue;
                    }
                    else
                    {
                        bool match = true;
                        char[] var = prefix.ToCharArray();
                        char[] name = t.NickName.ToCharArray();
                        // Compares each character exactly, so the match is case-sensitive: prefix
                        // "F" matches "F1" and "Force" but not "f1".
                        for (int i = 0; i < var.Length; i++) // if the beginning of the string doesn't have the prefix
                        {
                            if (var[i] != name[i])
                            {
                                match = false;
                                break;
                            }
                        }
                        if (!match)
                        {
                            continue;
                        }

                        GH_NumberSlider slider = t as GH_NumberSlider;
                        if (slider != null)
                            sliders.Add(slider);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Get values from a GH slider.
        /// </summary>
        public static bool GetSliderData(GH_NumberSlider slider, out string nickname, out double value, out double normalized, out Interval domain, out double epsilon, out int variaions)
        {
            // Outputs start as sentinels so a null slider leaves NaN, Interval.Unset, null and
            // zero steps.
            nickname = null;
            value = double.NaN;
            normalized = double.NaN;
            domain = Interval.Unset;
            epsilon = double.NaN;
            variaions = 0;

            if (slider == null)
                return false;

            nickname = slider.NickName;
            // The slider's numbers are converted to double so all outputs share one numeric type.
            value = Convert.ToDouble(slider.Slider.Value);
            normalized = Convert.ToDouble(slider.Slider.NormalizedValue);
            domain = new Interval(Convert.ToDouble(slider.Slider.Minimum), Convert.ToDouble(slider.Slider.Maximum));
            epsilon = Convert.ToDouble(slider.Slider.Epsilon);
            // Step count is the domain length over the step size, rounded by Convert.ToInt32; a
            // domain of 0 to 10 with epsilon 0.5 gives 20, and Math.Abs keeps a reversed domain
            // such as 10 to 0 positive.
            variaions = Convert.ToInt32(Math.Abs(domain.Length) / epsilon);
            return true;
        }

        /// <summary>
        /// Get values from a GH slider as a tree.
        /// </summary>
        public static bool GetSliderData(List<GH_NumberSlider> sliders, out DataTree<string> nicknames, out DataTree<double> values, out DataTree<double> normalized, out DataTree<Interval> domain, out DataTree<double> epsilon, out DataTree<int> variants)
        {
            // Trees are created before the loop, so an empty slider list returns empty trees and
            // true.
            nicknames = new DataTree<string>();
            values = new DataTree<double>();
            normalized = new DataTree<double>();
            domain = new DataTree<Interval>();
            epsilon = new DataTree<double>();
            variants = new DataTree<int>();

            for (int i = 0; i < sliders.Count; i++)
            {
                string nickname;
                double value, normVal;
                Interval dom;
                double ep;
                int var;
                bool rc = GetSliderData(sliders[i], out nickname, out value, out normVal, out dom, out ep, out var);
                // Each slider gets its own branch {i}, so a branch index equals the slider's
                // position in the input list.
                GH_Path p = new GH_Path(i);
                if (rc)
                {
                    nicknames.Add(nickname, p);
                    values.Add(value, p);
                    normalized.Add(normVal, p);
                    domain.Add(dom, p);
                    epsilon.Add(ep, p);
                    variants.Add(var, p);
                }
                else
                {
                    // A null slider still gets one placeholder per tree, so branches stay aligned;
                    // its step count is -1, unlike the zero the single-slider overload leaves.
                    nicknames.Add(null, p);
                    values.Add(double.NaN, p);
                    normalized.Add(double.NaN, p);
                    domain.Add(Interval.Unset, p);
                    epsilon.Add(double.NaN, p);
                    variants.Add(-1, p);
                }
            }
            return true;
        }

        /// <summary>
        /// Get values from a GH slider as a list.
        /// </summary>
        public static bool GetSliderData(List<GH_NumberSlider> sliders, out List<string> nicknames, out List<double> values, out List<double> normalized, out List<Interval> domain, out List<double> epsilon, out List<int> variants)
        {
            // Same walk as the tree overload, but results go into flat lists in input order.
            nicknames = new List<string>();
            values = new List<double>();
            normalized = new List<double>();
            domain = new List<Interval>();
            epsilon = new List<double>();
            variants = new List<int>();

            for (int i = 0; i < sliders.Count; i++)
            {
                string nickname;
                double value, normVal;
                Interval dom;
                double ep;
                int var;
                bool rc = GetSliderData(sliders[i], out nickname, out value, out normVal, out dom, out ep, out var);
                GH_Path p = new GH_Path(i);
                if (rc)
                {
                    nicknames.Add(nickname);
                    values.Add(value);
                    normalized.Add(normVal);
                    domain.Add(dom);
                    epsilon.Add(ep);
                    variants.Add(var);
                }
                else
                {
                    // Placeholders keep every list the same length as sliders, so index i always
                    // refers to sliders[i].
                    nicknames.Add(null);
                    values.Add(double.NaN);
                    normalized.Add(double.NaN);
                    domain.Add(Interval.Unset);
                    epsilon.Add(double.NaN);
                    variants.Add(-1);
                }
            }
            // Failures are shown only by placeholder entries, never by the return value, which is
            // true here.
            return true;
        }
    }
}
