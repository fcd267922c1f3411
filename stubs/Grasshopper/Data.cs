// Stand-in for the host (Grasshopper): data trees (paths and branches of items).
// Simplified: a tree is an ordered list of (path, branch) pairs; paths compare element by element.
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;

namespace Grasshopper.Kernel.Data
{
    public class GH_Path : IComparable<GH_Path>
    {
        private readonly int[] indices;

        public GH_Path(params int[] indices) { this.indices = (int[])indices.Clone(); }

        public GH_Path AppendElement(int element) => new GH_Path(indices.Concat(new[] { element }).ToArray());

        public int CompareTo(GH_Path other)
        {
            for (int i = 0; i < Math.Min(indices.Length, other.indices.Length); i++)
                if (indices[i] != other.indices[i]) return indices[i].CompareTo(other.indices[i]);
            return indices.Length.CompareTo(other.indices.Length);
        }

        public override bool Equals(object obj) => obj is GH_Path p && CompareTo(p) == 0;
        public override int GetHashCode() => indices.Aggregate(17, (h, i) => h * 31 + i);
        public override string ToString() => "{" + string.Join(";", indices) + "}";
    }

    public interface IGH_DataTree
    {
        int PathCount { get; }
        int DataCount { get; }
    }

    internal interface IBranchSource
    {
        IEnumerable<(GH_Path Path, System.Collections.IEnumerable Items)> BranchesWithPaths();
    }

    /// <summary>A tree of items: the paths in the order they were first used, each with its branch.</summary>
    public class GH_Structure<T> : IGH_DataTree, IBranchSource
    {
        private readonly List<GH_Path> paths = new List<GH_Path>();
        private readonly List<List<T>> branches = new List<List<T>>();

        public IList<GH_Path> Paths => paths.AsReadOnly();
        public IList<List<T>> Branches => branches.AsReadOnly();
        public int PathCount => paths.Count;
        public int DataCount => branches.Sum(b => b.Count);

        internal List<T> EnsurePath(GH_Path path)
        {
            int i = paths.IndexOf(path);
            if (i >= 0) return branches[i];
            // New paths go to the end, so branches keep the order in which their paths were first
            // used; Grasshopper keeps branches sorted by path, so adding to {1} and then {0} lists
            // {0} first there but {1} first here.
            paths.Add(path);
            branches.Add(new List<T>());
            return branches[branches.Count - 1];
        }

        public void Append(T data, GH_Path path) => EnsurePath(path).Add(data);

        public void Insert(T data, GH_Path path, int index)
        {
            var branch = EnsurePath(path);
            while (branch.Count < index) branch.Add(default);
            if (index < branch.Count) branch[index] = data; else branch.Add(data);
        }

        public IEnumerable<T> AllData(bool skipNulls) => branches.SelectMany(b => b).Where(x => !skipNulls || x != null);

        public void Clear() { paths.Clear(); branches.Clear(); }

        IEnumerable<(GH_Path, System.Collections.IEnumerable)> IBranchSource.BranchesWithPaths() =>
            paths.Select((p, i) => (p, (System.Collections.IEnumerable)branches[i]));
    }
}

namespace Grasshopper
{
    /// <summary>A tree of items the plug-in builds and hands to an output.</summary>
    public class DataTree<T> : IGH_DataTree, IBranchSource
    {
        private readonly GH_Structure<T> structure = new GH_Structure<T>();

        public DataTree() { }

        public void Add(T data, GH_Path path) => structure.Append(data, path);

        public void AddRange(IEnumerable<T> data, GH_Path path)
        {
            var branch = structure.EnsurePath(path);
            branch.AddRange(data);
        }

        public void Clear() => structure.Clear();

        public void AddRange(IEnumerable<T> data) => AddRange(data, structure.PathCount > 0 ? structure.Paths[structure.PathCount - 1] : new GH_Path(0));

        public IList<List<T>> Branches => structure.Branches;
        public int BranchCount => structure.PathCount;
        public int PathCount => structure.PathCount;
        public int DataCount => structure.DataCount;

        IEnumerable<(GH_Path, System.Collections.IEnumerable)> IBranchSource.BranchesWithPaths() =>
            ((IBranchSource)structure).BranchesWithPaths();
    }
}
