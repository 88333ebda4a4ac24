/*
 * Gives typed access to four tool-strip bitmaps through one shared ResourceManager, created once
 * for the class.
 */
namespace FunctionBlockDiagram.Properties
{
  /// <summary>
  /// The tool-strip images of Resources.resx.
  /// </summary>
  internal static class Resources
  {
    private static readonly System.Resources.ResourceManager resourceMan =
      new System.Resources.ResourceManager("FunctionBlockDiagram.Properties.Resources", typeof(Resources).Assembly);

    internal static Bitmap saveAsToolbar
    {
      // GetObject returns null for a name it cannot find, so a missing resource yields a null
      // Bitmap rather than an exception here.
      get { return (Bitmap)resourceMan.GetObject("saveAsToolbar"); }
    }

    internal static Bitmap GotoNextRow_289_color_24
    {
      get { return (Bitmap)resourceMan.GetObject("GotoNextRow_289_color_24"); }
    }

    internal static Bitmap Rotate_24
    {
      get { return (Bitmap)resourceMan.GetObject("Rotate_24"); }
    }

    internal static Bitmap ShowDiagramPane_280_32
    {
      get { return (Bitmap)resourceMan.GetObject("ShowDiagramPane_280_32"); }
    }
  }
}
