using System;
using System.Drawing;
using Northwoods.Go;

namespace HuffmanTree
{
  /// <summary>
  /// A node of the Huffman tree, with its text inside its shape and one port. An inner node
  /// shows the weight of its subtree ("36") in a circle; a leaf shows its character and count
  /// ("'e'|4") in a rounded box. The shape fits around the text, so the node is not resized;
  /// a drag that starts on the shape outside the text draws a link from the port.
  /// </summary>
  [Serializable]
  public class HuffmanNode : GoBasicNode
  {
    public HuffmanNode()
    {
      this.LabelSpot = GoObject.Middle;
      this.Resizable = false;
      this.Text = "";
    }

    public override string Text
    {
      get { return base.Text; }
      set
      {
        base.Text = value;
        bool leaf = value != null && value.Contains("|");
        if (leaf && !(this.Shape is GoRoundedRectangle))
        {
          this.Shape = new GoRoundedRectangle();
        }
        else if (!leaf && !(this.Shape is GoEllipse))
        {
          this.Shape = new GoEllipse();
        }
        this.Shape.BrushColor = leaf ? Color.LightGoldenrodYellow : Color.LightSteelBlue;
      }
    }
  }
}
