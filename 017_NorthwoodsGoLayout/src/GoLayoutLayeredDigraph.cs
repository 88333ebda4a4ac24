using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Northwoods.Go.Layout {
  // The direction in which the layers of a GoLayoutLayeredDigraph follow one another.
  public enum GoLayoutDirection {
    Right,
    Down,
    Left,
    Up
  }

  // Lays out the network in layers so that links go from a layer to a later one: cycles are
  // broken by reversing the links that close them, each node goes to the layer after the longest
  // path that reaches it, and the order within the layers follows the barycenters of the nodes'
  // neighbours to reduce crossings.
  public class GoLayoutLayeredDigraph : GoLayout {
    public GoLayoutLayeredDigraph() {
    }

    public GoLayoutDirection DirectionOption { get; set; } = GoLayoutDirection.Right;

    // The gap between a layer and the next, along DirectionOption.
    public float LayerSpacing { get; set; } = 25;

    // The gap between neighbouring nodes of a layer.
    public float ColumnSpacing { get; set; } = 25;

    private const int Sweeps = 8;

    internal override void LayoutNodesAndLinks() {
      GoLayoutNetwork net = GetNetwork(doc => new GoLayoutNetwork(doc));
      if (net == null || net.Nodes.Count == 0) return;
      List<GoObject> nodes = net.Nodes;
      int n = nodes.Count;
      var index = new Dictionary<GoObject, int>();
      for (int i = 0; i < n; i++) index[nodes[i]] = i;
      var edges = new List<int[]>();
      foreach (GoLayoutNetwork.Link l in net.Links) {
        if (l.From != l.To) edges.Add(new[] { index[l.From], index[l.To] });
      }

      int[] layer = AssignLayers(n, edges);

      // Rows of the layers; a link that spans several layers goes through a dummy in each.
      int layers = layer.Max() + 1;
      var rows = new List<List<int>>();
      for (int i = 0; i < layers; i++) rows.Add(new List<int>());
      var rowOf = new List<int>(layer);
      var ups = new List<List<int>>();
      var downs = new List<List<int>>();
      for (int i = 0; i < n; i++) {
        rows[layer[i]].Add(i);
        ups.Add(new List<int>());
        downs.Add(new List<int>());
      }
      foreach (int[] e in edges) {
        int a = e[0], b = e[1];
        if (layer[a] > layer[b]) { a = e[1]; b = e[0]; }
        for (int l = layer[a] + 1; l <= layer[b]; l++) {
          int next = b;
          if (l < layer[b]) {
            next = rowOf.Count;
            rowOf.Add(l);
            rows[l].Add(next);
            ups.Add(new List<int>());
            downs.Add(new List<int>());
          }
          downs[a].Add(next);
          ups[next].Add(a);
          a = next;
        }
      }
      OrderRows(rows, ups, downs);

      // Placement: the layers one after another along the direction, the real nodes of each
      // layer across it, centred on the broadest layer.
      bool alongX = (DirectionOption == GoLayoutDirection.Right || DirectionOption == GoLayoutDirection.Left);
      bool reversed = (DirectionOption == GoLayoutDirection.Left || DirectionOption == GoLayoutDirection.Up);
      var thick = new float[layers];
      var broad = new float[layers];
      for (int l = 0; l < layers; l++) {
        int count = 0;
        foreach (int v in rows[l]) {
          if (v >= n) continue;
          GoObject obj = nodes[v];
          thick[l] = Math.Max(thick[l], alongX ? obj.Width : obj.Height);
          broad[l] += (alongX ? obj.Height : obj.Width);
          count++;
        }
        if (count > 1) broad[l] += (count - 1) * ColumnSpacing;
      }
      var start = new float[layers];
      float total = 0;
      for (int l = 0; l < layers; l++) {
        start[l] = total;
        total += thick[l] + (l < layers - 1 ? LayerSpacing : 0);
      }
      float broadest = broad.Max();
      RectangleF before = NodesBounds(net);
      var places = new PointF[n];
      for (int l = 0; l < layers; l++) {
        float across = (broadest - broad[l]) / 2;
        foreach (int v in rows[l]) {
          if (v >= n) continue;
          GoObject obj = nodes[v];
          float size = (alongX ? obj.Width : obj.Height);
          float along = (reversed ? total - start[l] - thick[l] : start[l]) + (thick[l] - size) / 2;
          places[v] = (alongX ? new PointF(before.Left + along, before.Top + across) : new PointF(before.Left + across, before.Top + along));
          across += (alongX ? obj.Height : obj.Width) + ColumnSpacing;
        }
      }
      for (int i = 0; i < n; i++) nodes[i].Position = places[i];
    }

    // The layer of each node. A depth-first search finds the links that close cycles, which
    // count as reversed; then, in topological order, each node goes one layer after the latest
    // of its sources (longest path).
    private static int[] AssignLayers(int n, List<int[]> edges) {
      var outs = new List<int>[n];
      for (int i = 0; i < n; i++) outs[i] = new List<int>();
      for (int k = 0; k < edges.Count; k++) outs[edges[k][0]].Add(k);
      var state = new int[n];  // 0 new, 1 on the path, 2 done
      var finished = new List<int>();
      for (int s = 0; s < n; s++) {
        if (state[s] != 0) continue;
        var stack = new Stack<int[]>();  // node, next out-link
        stack.Push(new[] { s, 0 });
        state[s] = 1;
        while (stack.Count > 0) {
          int[] top = stack.Peek();
          int u = top[0];
          if (top[1] < outs[u].Count) {
            int[] e = edges[outs[u][top[1]++]];
            int v = e[1];
            if (state[v] == 1) {
              e[0] = v;  // a back link: reversed
              e[1] = u;
            } else if (state[v] == 0) {
              state[v] = 1;
              stack.Push(new[] { v, 0 });
            }
          } else {
            state[u] = 2;
            finished.Add(u);
            stack.Pop();
          }
        }
      }
      var next = new List<int>[n];
      for (int i = 0; i < n; i++) next[i] = new List<int>();
      foreach (int[] e in edges) next[e[0]].Add(e[1]);
      var layer = new int[n];
      for (int k = finished.Count - 1; k >= 0; k--) {
        int u = finished[k];
        foreach (int v in next[u]) layer[v] = Math.Max(layer[v], layer[u] + 1);
      }
      return layer;
    }

    // Reorders each row by the barycenters of its neighbours in the row before (sweeping down)
    // or after (sweeping up), keeping the order with the fewest crossings.
    private static void OrderRows(List<List<int>> rows, List<List<int>> ups, List<List<int>> downs) {
      var pos = new int[ups.Count];
      foreach (List<int> row in rows) {
        for (int i = 0; i < row.Count; i++) pos[row[i]] = i;
      }
      List<List<int>> best = rows.Select(r => new List<int>(r)).ToList();
      int fewest = Crossings(rows, downs, pos);
      for (int sweep = 0; sweep < Sweeps && fewest > 0; sweep++) {
        bool down = (sweep % 2 == 0);
        for (int k = 1; k < rows.Count; k++) {
          int l = (down ? k : rows.Count - 1 - k);
          List<List<int>> nbrs = (down ? ups : downs);
          List<int> row = rows[l];
          var bary = new Dictionary<int, double>();
          foreach (int v in row) bary[v] = (nbrs[v].Count > 0 ? nbrs[v].Average(w => (double)pos[w]) : pos[v]);
          rows[l] = row.OrderBy(v => bary[v]).ToList();
          for (int i = 0; i < rows[l].Count; i++) pos[rows[l][i]] = i;
        }
        int c = Crossings(rows, downs, pos);
        if (c < fewest) {
          fewest = c;
          best = rows.Select(r => new List<int>(r)).ToList();
        }
      }
      for (int l = 0; l < rows.Count; l++) rows[l] = best[l];
    }

    // The number of pairs of segments between neighbouring rows that cross.
    private static int Crossings(List<List<int>> rows, List<List<int>> downs, int[] pos) {
      int count = 0;
      foreach (List<int> row in rows) {
        var segs = new List<int[]>();
        foreach (int a in row) {
          foreach (int b in downs[a]) segs.Add(new[] { pos[a], pos[b] });
        }
        for (int i = 0; i < segs.Count; i++) {
          for (int j = i + 1; j < segs.Count; j++) {
            if ((segs[i][0] - segs[j][0]) * (segs[i][1] - segs[j][1]) < 0) count++;
          }
        }
      }
      return count;
    }
  }
}
