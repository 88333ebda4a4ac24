using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

// The project file's InternalsVisibleTo item is not emitted while Directory.Build.props turns
// GenerateAssemblyInfo off, so the tests' access to the layout work is granted here.
[assembly: InternalsVisibleTo("Tests")]

namespace Northwoods.Go.Layout {
  // The base of the layouts: the document (or network) whose nodes are moved, and PerformLayout,
  // which runs the layout work only after the licence check of GoLayoutLicenseProvider.
  [LicenseProvider(typeof(GoLayoutLicenseProvider))]
  public class GoLayout {

    internal static float myVersion = -1.0f;

    internal static string myVersionName = "";

    internal static string myVersionCallingAssembly = "";

    internal static string myVersionAssembly = "";

    internal static int myVersionMajor;

    internal static int myVersionMinor;

    // The version of this library, with two dots.
    private const string myVersionString = "1.0.0";

    public GoLayout() {
    }

    public static float Version {
      get {
        if (myVersion < 0) {
          string vs = VersionName;
          int first = vs.IndexOf('.');
          if (first >= 0) {
            int second = vs.IndexOf('.', first + 1);
            if (second > 0)
              vs = vs.Substring(0, second);
          }
          try {
            myVersion = float.Parse(vs, NumberFormatInfo.InvariantInfo);
          } catch (ArithmeticException) {
          }
        }
        return myVersion;
      }
    }

    public static string VersionName {
      get {
        // The assembly name and the major and minor numbers are filled in only on the first call.
        // The returned name is always the fixed string, whatever was set.
        if (myVersionAssembly == null || myVersionAssembly.Length == 0) {
          string str = Assembly.GetExecutingAssembly().FullName;
          myVersionAssembly = str.Substring(0, str.IndexOf(','));
          string vs = myVersionString;
          int first = vs.IndexOf('.');
          int second = vs.IndexOf('.', first + 1);
          myVersionMajor = int.Parse(vs.Substring(0, first), NumberFormatInfo.InvariantInfo);
          myVersionMinor = int.Parse(vs.Substring(first + 1, second - (first + 1)), NumberFormatInfo.InvariantInfo);
        }
        return myVersionString;
      }
      set {
        myVersionName = value;
        string str = Assembly.GetCallingAssembly().FullName;
        myVersionCallingAssembly = str.Substring(0, str.IndexOf(','));
      }
    }

    // The document whose nodes are laid out.
    public GoDocument Document { get; set; }

    // The nodes and links to lay out; when null, the layout builds one from Document.
    public GoLayoutNetwork Network { get; set; }

    // Checks the licence, then lays out the nodes. Without a valid licence the provider reports
    // the problem and throws a LicenseException, and nothing is moved.
    public void PerformLayout() {
      License license = LicenseManager.Validate(typeof(GoLayout), this);
      if (license != null) license.Dispose();
      LayoutNodesAndLinks();
    }

    // The layout work, run by PerformLayout after the licence check.
    internal virtual void LayoutNodesAndLinks() {
    }

    // The network to lay out: Network, else a new one built from Document (null without either).
    internal GoLayoutNetwork GetNetwork(Func<GoDocument, GoLayoutNetwork> create) {
      if (Network != null) return Network;
      return (Document != null ? create(Document) : null);
    }

    // The union of the bounds of the network's nodes.
    internal static RectangleF NodesBounds(GoLayoutNetwork net) {
      RectangleF r = RectangleF.Empty;
      bool any = false;
      foreach (GoObject node in net.Nodes) {
        r = any ? RectangleF.Union(r, node.Bounds) : node.Bounds;
        any = true;
      }
      return r;
    }
  }

  // The nodes and links that a layout arranges: the top-level IGoNode objects of a document and
  // the top-level links (GoLink or GoLabeledLink) whose ends are both ports of those nodes.
  public class GoLayoutNetwork {
    public GoLayoutNetwork(GoDocument doc) {
      if (doc == null) return;
      foreach (GoObject obj in doc) {
        if (obj is IGoNode && !myNodeSet.Contains(obj)) {
          myNodes.Add(obj);
          myNodeSet.Add(obj);
        }
      }
      foreach (GoObject obj in doc) {
        GoLink real = (obj is GoLabeledLink ? ((GoLabeledLink)obj).RealLink : obj as GoLink);
        if (real == null || real.FromPort == null || real.ToPort == null) continue;
        GoObject from = NodeOf(real.FromPort), to = NodeOf(real.ToPort);
        if (from != null && to != null) myLinks.Add(new Link(obj, real, from, to));
      }
    }

    // Removes the node and its links from the network; the document keeps them.
    public void DeleteNode(GoObject node) {
      if (node == null || !myNodeSet.Remove(node)) return;
      myNodes.Remove(node);
      myLinks.RemoveAll(l => l.From == node || l.To == node);
    }

    internal List<GoObject> Nodes { get { return myNodes; } }

    internal List<Link> Links { get { return myLinks; } }

    // The network's node that holds the port (the port's own node or one of its parents).
    private GoObject NodeOf(GoPort port) {
      for (GoObject obj = port.Node; obj != null; obj = obj.Parent) {
        if (myNodeSet.Contains(obj)) return obj;
      }
      return null;
    }

    // A link of the network: the top-level object, the GoLink that has the ports, and its nodes.
    internal sealed class Link {
      internal Link(GoObject obj, GoLink real, GoObject from, GoObject to) {
        Object = obj;
        RealLink = real;
        From = from;
        To = to;
      }

      internal GoObject Object { get; }
      internal GoLink RealLink { get; }
      internal GoObject From { get; }
      internal GoObject To { get; }
    }

    private readonly List<GoObject> myNodes = new List<GoObject>();
    private readonly HashSet<GoObject> myNodeSet = new HashSet<GoObject>();
    private readonly List<Link> myLinks = new List<Link>();
  }
}
