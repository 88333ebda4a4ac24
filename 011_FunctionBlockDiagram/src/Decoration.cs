using Northwoods.Go;

namespace FunctionBlockDiagram
{
  /// <summary>
  /// A group of extra pictures on a function block. Its Spot is placed at XOffset and YOffset, as
  /// fractions of the block's icon size, from the icon's top-left corner.
  /// </summary>
  [Serializable]
  public class Decoration : GoGroup
  {
    private float myXOffset;
    private float myYOffset;
    private int mySpot = GoObject.TopLeft;

    public Decoration()
    {
      Selectable = false;
    }

    public Decoration(GoFigure figure, SizeF size) : this()
    {
      DecorationFigure f = new DecorationFigure();
      f.Figure = figure;
      f.Size = size;
      Add(f);
    }

    public Decoration(GoFigure figure, SizeF size, float xoffset, float yoffset, int spot) : this(figure, size)
    {
      myXOffset = xoffset;
      myYOffset = yoffset;
      mySpot = spot;
    }

    public float XOffset
    {
      get { return myXOffset; }
      set { myXOffset = value; Replace(); }
    }

    public float YOffset
    {
      get { return myYOffset; }
      set { myYOffset = value; Replace(); }
    }

    public int Spot
    {
      get { return mySpot; }
      set { mySpot = value; Replace(); }
    }

    private void Replace()
    {
      if (Parent != null) Parent.LayoutChildren(this);
    }
  }

  /// <summary>
  /// A figure in a decoration.
  /// </summary>
  [Serializable]
  public class DecorationFigure : GoDrawing
  {
    public DecorationFigure()
    {
      Selectable = false;
    }

    public GoDrawing Drawing
    {
      get { return this; }
    }
  }

  /// <summary>
  /// A drawing of lines and figures in a decoration.
  /// </summary>
  [Serializable]
  public class DecorationDrawing : GoDrawing
  {
    public DecorationDrawing()
    {
      Selectable = false;
    }

    public GoDrawing Drawing
    {
      get { return this; }
    }
  }

  /// <summary>
  /// A text in a decoration.
  /// </summary>
  [Serializable]
  public class DecorationText : GoText
  {
    public DecorationText()
    {
      Selectable = false;
    }

    public GoText FontInfo
    {
      get { return this; }
    }
  }
}
