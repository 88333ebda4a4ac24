// Stand-in for the core diagram library's GoContextMenu (the library itself is not part of this
// kit): a WinForms context menu made for a view; the caller adds its items and shows it at a point
// of the view. Only the members the kit calls.
using System;
using System.Windows.Forms;

#if GOWEB
namespace Northwoods.GoWeb {
#else
namespace Northwoods.Go {
#endif
  public class GoContextMenu : ContextMenu {
    public GoContextMenu(GoView view) {}
  }
}
