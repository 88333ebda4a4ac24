using System;
using System.Drawing.Printing;
using Northwoods.Go;

namespace Northwoods.Go.Pdf { 
  // A GoPdfGenerator for GoText.
  internal class GoTextGenerator : GoPdfGenerator {
    public override System.Type Type { get { return typeof(GoText); } }

    // Render an object in your specialized way, which might not be via DrawObject.
    protected override void RenderObject(GoObject obj) {
      // Text layout and fonts are left to the shared DrawText.
      DrawText(obj as GoText);
    }
  }
}
