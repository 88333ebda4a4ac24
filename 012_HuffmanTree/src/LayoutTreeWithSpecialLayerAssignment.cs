using System;
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;
using Northwoods.Go.Layout;

namespace HuffmanTree
{
  /// <summary>
  /// A tree layout that puts every leaf of a Huffman tree in the tree's deepest layer, so all the
  /// characters line up in one row; inner nodes stay one layer below their parent. The links to
  /// leaves then cross layers, which is why the caller routes them orthogonally around nodes.
  /// </summary>
  public class LayoutTreeWithSpecialLayerAssignment : GoLayoutTree
  {
    protected override int AssignLayer(IGoNode node, IGoNode parent, int parentLayer)
    {
      if (node.Destinations.Any())
      {
        return base.AssignLayer(node, parent, parentLayer);
      }
      IGoNode root = node;
      HashSet<IGoNode> seen = new HashSet<IGoNode>();
      while (seen.Add(root) && root.Sources.Any())
      {
        root = root.Sources.First();
      }
      return Depth(root, new HashSet<IGoNode>());
    }

    // the number of layers below node in its tree
    private static int Depth(IGoNode node, HashSet<IGoNode> seen)
    {
      if (!seen.Add(node)) return 0;
      int depth = 0;
      foreach (IGoNode child in node.Destinations)
      {
        depth = Math.Max(depth, 1 + Depth(child, seen));
      }
      return depth;
    }
  }
}
