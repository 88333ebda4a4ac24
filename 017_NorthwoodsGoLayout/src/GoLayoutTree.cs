using System;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go.Layout {
  // Where a parent goes across the layout direction.
  public enum GoLayoutTreeAlignment {
    // Centred on the span of its children.
    CenterChildren,
    // Centred on the span of its whole subtree.
    CenterSubtrees
  }

  // How separate trees are placed.
  public enum GoLayoutTreeArrangement {
    // One after another across the layout direction, RowSpacing apart.
    Vertical,
    // Each root stays where it is and its tree grows from it.
    FixedRoots
  }

  // How sibling subtrees are packed.
  public enum GoLayoutTreeCompaction {
    // By their contours, layer by layer.
    Block,
    // Each by its whole bounding box.
    None
  }

  // The nodes and links of a document that a GoLayoutTree arranges.
  public class GoLayoutTreeNetwork : GoLayoutNetwork {
    public GoLayoutTreeNetwork(GoDocument doc) : base(doc) {
    }
  }

  // Lays out the network as trees: a node's children are the nodes its links go to, and each
  // layer of a tree lies at one depth in the direction of Angle.
  public class GoLayoutTree : GoLayout {
    public GoLayoutTree() {
    }

    public new GoLayoutTreeNetwork Network {
      get { return base.Network as GoLayoutTreeNetwork; }
      set { base.Network = value; }
    }

    // The direction from a parent to its children: 0 right, 90 down, 180 left, 270 up.
    public float Angle { get; set; } = 0;

    // The gap between a layer and the next, along Angle.
    public float LayerSpacing { get; set; } = 50;

    // The gap between sibling subtrees, across Angle.
    public float NodeSpacing { get; set; } = 20;

    // The gap between separate trees.
    public float RowSpacing { get; set; } = 50;

    public GoLayoutTreeAlignment Alignment { get; set; } = GoLayoutTreeAlignment.CenterChildren;

    public GoLayoutTreeArrangement Arrangement { get; set; } = GoLayoutTreeArrangement.Vertical;

    public GoLayoutTreeCompaction Compaction { get; set; } = GoLayoutTreeCompaction.Block;

    // Whether the tree links leave their parents and enter their children on the facing sides.
    public bool SetsPortSpot { get; set; } = true;

    // The layer (depth index) of node, whose parent (null for a root) is in parentLayer (-1 for a
    // root). A node's layer is at least one more than its parent's.
    protected virtual int AssignLayer(IGoNode node, IGoNode parent, int parentLayer) {
      return parentLayer + 1;
    }

    internal override void LayoutNodesAndLinks() {
      GoLayoutNetwork net = GetNetwork(doc => new GoLayoutTreeNetwork(doc));
      if (net == null || net.Nodes.Count == 0) return;
      int dir = ((int)Math.Round(Angle / 90f) % 4 + 4) % 4;
      myAlongX = (dir % 2 == 0);
      RectangleF before = NodesBounds(net);

      // Trees in the order of their roots; nodes only in cycles get a root of their own.
      var hasSource = new HashSet<GoObject>();
      var outs = new Dictionary<GoObject, List<GoObject>>();
      foreach (GoObject n in net.Nodes) outs[n] = new List<GoObject>();
      foreach (GoLayoutNetwork.Link l in net.Links) {
        if (l.From == l.To) continue;
        hasSource.Add(l.To);
        if (!outs[l.From].Contains(l.To)) outs[l.From].Add(l.To);
      }
      myChildren = new Dictionary<GoObject, List<GoObject>>();
      myLayer = new Dictionary<GoObject, int>();
      var roots = new List<GoObject>();
      foreach (GoObject n in net.Nodes) {
        if (!hasSource.Contains(n)) BuildTree(n, outs, roots);
      }
      foreach (GoObject n in net.Nodes) {
        if (!myChildren.ContainsKey(n)) BuildTree(n, outs, roots);
      }

      float cursor = (myAlongX ? before.Top : before.Left);
      var places = new Dictionary<GoObject, PointF>();
      foreach (GoObject root in roots) {
        var tree = new List<GoObject>();
        Collect(root, tree);
        // The depth of each layer: the sizes of the layers before it, LayerSpacing apart.
        var thick = new SortedDictionary<int, float>();
        foreach (GoObject n in tree) {
          float t;
          thick.TryGetValue(myLayer[n], out t);
          thick[myLayer[n]] = Math.Max(t, Along(n));
        }
        myDepth = new Dictionary<int, float>();
        int maxLayer = 0;
        foreach (int l in thick.Keys) maxLayer = Math.Max(maxLayer, l);
        float d = 0;
        for (int l = myLayer[root]; l <= maxLayer; l++) {
          float t;
          thick.TryGetValue(l, out t);
          myDepth[l] = d;
          d += t + LayerSpacing;
        }
        // Breadth offsets relative to the parent, then the tree's own coordinates.
        myOffset = new Dictionary<GoObject, float>();
        LayoutSubtree(root);
        var local = new Dictionary<GoObject, PointF>();
        RectangleF box = RectangleF.Empty;
        Place(root, 0, dir, local, ref box);
        PointF shift;
        if (Arrangement == GoLayoutTreeArrangement.FixedRoots) {
          shift = new PointF(root.Left - local[root].X, root.Top - local[root].Y);
        } else if (myAlongX) {
          shift = new PointF(before.Left - box.Left, cursor - box.Top);
          cursor += box.Height + RowSpacing;
        } else {
          shift = new PointF(cursor - box.Left, before.Top - box.Top);
          cursor += box.Width + RowSpacing;
        }
        foreach (var p in local) places[p.Key] = new PointF(p.Value.X + shift.X, p.Value.Y + shift.Y);
      }

      if (SetsPortSpot) {
        int fromSpot = (dir == 0 ? GoObject.MiddleRight : dir == 1 ? GoObject.MiddleBottom : dir == 2 ? GoObject.MiddleLeft : GoObject.MiddleTop);
        int toSpot = (dir == 0 ? GoObject.MiddleLeft : dir == 1 ? GoObject.MiddleTop : dir == 2 ? GoObject.MiddleRight : GoObject.MiddleBottom);
        foreach (GoLayoutNetwork.Link l in net.Links) {
          if (l.From != l.To && myChildren[l.From].Contains(l.To)) {
            l.RealLink.FromPort.FromSpot = fromSpot;
            l.RealLink.ToPort.ToSpot = toSpot;
          }
        }
      }
      foreach (GoObject n in net.Nodes) n.Position = places[n];
      // Links whose nodes did not move still take the new spots.
      foreach (GoLayoutNetwork.Link l in net.Links) l.RealLink.CalculateStroke();
    }

    // Makes the tree of root: each node reached first from a node (breadth first, in the order of
    // the links) becomes its child; nodes already in a tree are not taken again.
    private void BuildTree(GoObject root, Dictionary<GoObject, List<GoObject>> outs, List<GoObject> roots) {
      roots.Add(root);
      myChildren[root] = new List<GoObject>();
      myLayer[root] = Math.Max(0, AssignLayer((IGoNode)root, null, -1));
      var queue = new Queue<GoObject>();
      queue.Enqueue(root);
      while (queue.Count > 0) {
        GoObject parent = queue.Dequeue();
        foreach (GoObject child in outs[parent]) {
          if (myChildren.ContainsKey(child)) continue;
          myChildren[child] = new List<GoObject>();
          myChildren[parent].Add(child);
          int pl = myLayer[parent];
          myLayer[child] = Math.Max(pl + 1, AssignLayer((IGoNode)child, (IGoNode)parent, pl));
          queue.Enqueue(child);
        }
      }
    }

    private void Collect(GoObject node, List<GoObject> tree) {
      tree.Add(node);
      foreach (GoObject c in myChildren[node]) Collect(c, tree);
    }

    // The node's size along Angle and across it.
    private float Along(GoObject n) { return (myAlongX ? n.Width : n.Height); }

    private float Across(GoObject n) { return (myAlongX ? n.Height : n.Width); }

    // Lays out the subtree of node across Angle, relative to the node's own leading edge; sets
    // myOffset of each child (relative to its parent) and returns the subtree's contour: for each
    // layer, the first and last breadth taken.
    private Dictionary<int, float[]> LayoutSubtree(GoObject node) {
      List<GoObject> kids = myChildren[node];
      int layer = myLayer[node];
      var all = new Dictionary<int, float[]>();
      if (kids.Count > 0) {
        var at = new float[kids.Count];
        for (int i = 0; i < kids.Count; i++) {
          GoObject kid = kids[i];
          Dictionary<int, float[]> c = LayoutSubtree(kid);
          // A link that skips layers keeps its way free through them.
          for (int l = layer + 1; l < myLayer[kid]; l++) c[l] = new float[] { 0, Across(kid) };
          float shift = 0;
          if (i > 0) {
            bool common = false;
            shift = float.MinValue;
            if (Compaction == GoLayoutTreeCompaction.Block) {
              foreach (var e in c) {
                float[] prev;
                if (all.TryGetValue(e.Key, out prev)) {
                  common = true;
                  shift = Math.Max(shift, prev[1] - e.Value[0]);
                }
              }
            }
            if (!common) shift = Extent(all)[1] - Extent(c)[0];
            shift += NodeSpacing;
          }
          at[i] = shift;
          foreach (var e in c) {
            float[] prev;
            float lo = e.Value[0] + shift, hi = e.Value[1] + shift;
            all[e.Key] = (all.TryGetValue(e.Key, out prev) ? new float[] { Math.Min(prev[0], lo), Math.Max(prev[1], hi) } : new float[] { lo, hi });
          }
        }
        float[] span;
        if (Alignment == GoLayoutTreeAlignment.CenterSubtrees) {
          span = Extent(all);
        } else {
          span = new float[] { float.MaxValue, float.MinValue };
          for (int i = 0; i < kids.Count; i++) {
            span[0] = Math.Min(span[0], at[i]);
            span[1] = Math.Max(span[1], at[i] + Across(kids[i]));
          }
        }
        float mine = (span[0] + span[1]) / 2 - Across(node) / 2;
        for (int i = 0; i < kids.Count; i++) myOffset[kids[i]] = at[i] - mine;
        foreach (float[] e in all.Values) {
          e[0] -= mine;
          e[1] -= mine;
        }
      }
      all[layer] = new float[] { 0, Across(node) };
      return all;
    }

    // The first and last breadth of a contour.
    private static float[] Extent(Dictionary<int, float[]> contour) {
      float[] r = { float.MaxValue, float.MinValue };
      foreach (float[] e in contour.Values) {
        r[0] = Math.Min(r[0], e[0]);
        r[1] = Math.Max(r[1], e[1]);
      }
      return r;
    }

    // The top-left corners of the subtree's nodes in the tree's own coordinates, where the root's
    // side facing its parent is at depth 0 and its leading edge at breadth 0.
    private void Place(GoObject node, float breadth, int dir, Dictionary<GoObject, PointF> local, ref RectangleF box) {
      float depth = myDepth[myLayer[node]];
      PointF p;
      switch (dir) {
        case 0: p = new PointF(depth, breadth); break;
        case 1: p = new PointF(breadth, depth); break;
        case 2: p = new PointF(-depth - node.Width, breadth); break;
        default: p = new PointF(breadth, -depth - node.Height); break;
      }
      local[node] = p;
      RectangleF r = new RectangleF(p, node.Size);
      box = (local.Count == 1 ? r : RectangleF.Union(box, r));
      foreach (GoObject c in myChildren[node]) Place(c, breadth + myOffset[c], dir, local, ref box);
    }

    private bool myAlongX;
    private Dictionary<GoObject, List<GoObject>> myChildren;
    private Dictionary<GoObject, int> myLayer;
    private Dictionary<int, float> myDepth;
    private Dictionary<GoObject, float> myOffset;
  }
}
