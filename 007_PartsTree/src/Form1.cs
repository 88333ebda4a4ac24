using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Layout;

namespace PartsTree
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // no user copying, deleting, moving, or drawing
            this.goView1.AllowCopy = false;
            this.goView1.AllowMove = false;
            this.goView1.AllowLink = false;
            this.goView1.AllowDragOut = false;
            // start with an empty document
            GoDocument doc = goView1.Document;
            // This node has no links, so the tree layout places it as a separate one-node tree.
            // Status -1 leaves it unfilled and sizes it 250x40, and the legend is later positioned
            // under it.
            InfoNode tl = AddNode("42354-01,L", "MCU, I/2 ATR, ASSEMBLY, NTSC, DCE3.0, AVT", -1);
            // Arguments are: part#, description, status (defaults are empty, "", 0)
            InfoNode one = AddNode("42354-01,L", "MCU, I/2 ATR, ASSEMBLY, NTSC, DCE3.0, AVT");
            // With no arguments the node shows the placeholder part number and description, with
            // status 0 (Released).
            InfoNode two = AddNode();
            InfoNode three = AddNode();
            InfoNode four = AddNode();
            InfoNode six = AddNode();
            InfoNode seven = AddNode();
            InfoNode ten = AddNode();
            InfoNode eight1 = AddNode("22914-02,XA", "PLATE, FACE, CCA", 1);
            InfoNode eight2 = AddNode("22917-02,-", "BRACKET, ADAPTER, DCE", 2);
            InfoNode eleven = AddNode();
            InfoNode twelve = AddNode();
            // link all the nodes together
            AddUsesParts(doc, one, two);
            AddUsesParts(doc, one, three);
            AddUsesParts(doc, one, four);
            AddUsesParts(doc, one, six);
            AddUsesParts(doc, two, seven);
            AddUsesParts(doc, three, ten);
            AddUsesParts(doc, four, eight1);
            AddUsesParts(doc, four, eight2);
            AddUsesParts(doc, six, eleven);
            AddUsesParts(doc, six, twelve);
            // a comment in a balloon noting
            // that this part has serialized components
            GoBalloon bal = new GoBalloon();
            bal.Text = "SERIALIZED\nCOMPART";
            bal.Label.FontSize = 7f;
            bal.Anchor = ten;
            doc.Add(bal);
            // now arrange the nodes
            LayoutNodes();
            // add a legend, positioned at a particular spot of a particular node
            GoObject legend = AddLegend();
            doc.Add(legend);
            // This runs after LayoutNodes so it uses tl's final position: the legend's top-left
            // goes 15 units below tl's bottom-left corner.
            legend.SetSpotLocation(GoObject.TopLeft, tl, GoObject.BottomLeft, 0, 15);
        }
        // convenience methods for adding a new InfoNode
        private InfoNode AddNode()
        {
            return AddNode("", "");
        }
        private InfoNode AddNode(string part, string desc)
        {
            return AddNode(part, desc, 0);
        }
        private InfoNode AddNode(string part, string desc, int status)
        {
            InfoNode node = new InfoNode();
            node.Initialize(part, desc, status);
            this.goView1.Document.Add(node);
            return node;
        }
        // link two nodes
        private static void AddUsesParts(GoDocument doc, InfoNode n1, InfoNode n2)
        {
            InfoLink link = new InfoLink();
            bool first = false;
            // This is true only while n1 has no outgoing links yet, so each parent gets exactly
            // one mid-label.
            if (n1.Port.DestinationLinksCount == 0)
            {
                link.MidLabelCentered = true;
                // only the first link from a node gets a mid-label
                GoText label = new GoText();
                label.Text = "USES PARTS";
                label.FontSize = 7f;
                label.BackgroundColor = Color.White;
                label.TransparentBackground = false;
                label.Selectable = false;
                link.MidLabel = label;
                first = true;
            }
            link.FromPort = n1.Port;
            link.ToPort = n2.Port;
            doc.DefaultLayer.Add(link);
            // the first link, with its label, should be drawn in front of the others
            if (!first)
            {
                // move it down to the bottom
                doc.DefaultLayer.MoveBefore(null, link);
            }
        }

        #region Layout

        // do the layout: vertical trees that grow downwards
        private void LayoutNodes()
        {
            GoLayoutTree b = new GoLayoutTree();
            b.Document = this.goView1.Document;
            GoLayoutTreeNetwork n = new GoLayoutTreeNetwork(this.goView1.Document);
            b.Network = n;
            b.Angle = 90F;
            b.LayerSpacing = 80f;
            b.RowSpacing = 50f;
            b.Alignment = GoLayoutTreeAlignment.CenterSubtrees;
            b.PerformLayout();
        }

        #endregion

        // define a GoGroup that will be used as the legend
        private GoObject AddLegend()
        {
            GoListGroup coll = new GoListGroup();
            coll.Resizable = false;
            coll.BorderPen = Pens.Black;
            coll.TopLeftMargin = new SizeF(5, 5);
            coll.BottomRightMargin = new SizeF(5, 5);

            // column header
            GoRectangle shape = new GoRectangle();
            shape.Pen = null;
            // A transparent fill and no pen leave only the header text visible.
            coll.Add(MakeLegendItem(shape, Color.Transparent, "  Status"));

            // legend items
            coll.Add(MakeLegendItem(new GoRectangle(), InfoNode.StatusColor(0), "  Released"));
            coll.Add(MakeLegendItem(new GoRectangle(), InfoNode.StatusColor(1), "  Working, Rev A or greater"));
            coll.Add(MakeLegendItem(new GoRectangle(), InfoNode.StatusColor(2), "  Working, Rev '-'"));

            return coll;
        }

        // used to make the legend items
        private GoObject MakeLegendItem(GoShape shape, Color color, string text)
        {
            GoListGroup coll = new GoListGroup();
            coll.Selectable = false;
            coll.Orientation = Orientation.Horizontal;
            coll.Alignment = GoObject.Middle;
            coll.Spacing = 3;

            shape.Selectable = false;
            shape.Size = new SizeF(30, 20);
            // This uses the same gradient as InfoNode.Initialize, so each swatch matches the node
            // colour it explains.
            shape.FillSimpleGradient(Color.White, color, 32);
            coll.Add(shape);

            GoText txt = new GoText();
            txt.Selectable = false;
            txt.Multiline = true;
            txt.Text = text;
            coll.Add(txt);
            return coll;
        }

        // just prints the document
        private void button1_Click(object sender, EventArgs e)
        {
            this.goView1.Print();
        }
    }

    // The GoBoxNode that we use in the example

    [Serializable]
    public class InfoNode : GoBoxNode
    {
        // the two texts that can be customized
        private GoText myPartnum;
        private GoText myMessage;

        // Constructor: set up the look of this node
        public InfoNode()
            : base()
        {
            this.Resizable = true;
            this.ResizesRealtime = true;
            // no border and interior of node
            this.PortBorderMargin = new SizeF(0f, 0f);
            this.Port.Brush = null;
            // draw a black line around the border of the node
            this.Port.PenColor = Color.Black;
            this.LinkPointsSpread = true;
        }

        // three status colors are supported: green, yellow, and red
        // they are defined as below
        private static Color[] statusColors =
        {
            Color.PaleGreen,
            Color.Yellow,
            Color.OrangeRed
        };

        // a convenient way to obtain a status color
        public static Color StatusColor(int status)
        {
            // Only 0..2 are valid; any other value throws IndexOutOfRangeException. Callers that
            // may pass -1 must check the range first, as Initialize does.
            return statusColors[status];
        }

        // Initialize the GoObjects that appear in this node
        // You can customize this node by changing the body, its
        // string part, its string desc, and its status.
        public void Initialize(string part, string desc, int status)
        {
            GoGroup grp = new GoGroup();
            grp.Selectable = false;

            GoRectangle shape = new GoRectangle();
            shape.Selectable = false;
            // Status -1, or anything else out of range, leaves the rectangle with no gradient
            // instead of throwing.
            if (status >= 0 && status < statusColors.Length)
            {
                shape.FillSimpleGradient(Color.White, StatusColor(status), 32);
            }
            grp.Add(shape);

            GoText tp = new GoText();
            tp.Selectable = false;
            tp.AutoResizes = false;
            tp.StringTrimming = StringTrimming.EllipsisWord;
            tp.TransparentBackground = true;
            tp.Text = "Part Number";
            // An empty string falls back to the placeholder text; a null part throws on Length.
            if (part.Length > 0)
            { tp.Text = part; }
            tp.Bold = true;
            tp.Alignment = GoObject.Middle;
            grp.Add(tp);
            this.myPartnum = tp;

            GoText md = new GoText();
            md.Selectable = false;
            // make this multiline and wrapping text
            md.Wrapping = true;
            md.Multiline = true;
            md.Alignment = GoObject.Middle;
            md.Editable = false;
            md.AutoResizes = false;
            md.StringTrimming = StringTrimming.EllipsisWord;
            md.Clipping = true;
            md.TransparentBackground = true;
            md.FontSize = 7f;
            md.Text = "PCB, CCA, JUMPER, DCE, TRACKER";
            if (desc.Length > 0)
            { md.Text = desc; }
            grp.Add(md);
            this.myMessage = md;

            this.Body = grp;
            // The default size is 120x80; status -1 overrides it below.
            this.Size = new SizeF(120, 80);
            if (status == -1)
            {
                // adjust size -- that is, don't use up a lot of the window
                this.Size = new SizeF(250, 40);
            }
        }

        // Set the size and location of each element
        // Called when the node is created or resized
        public override void LayoutChildren(GoObject childchanged)
        {
            GoGroup grp = this.Body as GoGroup;
            // Until Initialize sets a three-part Body, myPartnum and myMessage are unset, so
            // layout is skipped.
            if (grp == null || grp.Count < 3)
            { return; }
            RectangleF whole = this.Bounds;
            GoObject shape = grp[0];
            float m = 3;  // padding
            shape.Bounds = new RectangleF(whole.X, whole.Y, whole.Width, whole.Height);
            // With m = 3 the part number starts 5 below the top and is inset 3 on each side; a
            // 120-wide node gives a 114-wide text.
            myPartnum.Bounds = new RectangleF(whole.X + m, whole.Y + m + 2, whole.Width - 2 * m, myPartnum.Height);
            myMessage.WrappingWidth = whole.Width - 2 * m;
            // The description starts 8 below the part number and fills the rest minus the bottom
            // margin. For an 80-high node this is 80 - partnum height - 8 - 6.
            myMessage.Bounds = new RectangleF(whole.X + m, myPartnum.Bottom + 8, whole.Width - 2 * m, whole.Height - myPartnum.Height - 8 - 2 * m);
            base.LayoutChildren(childchanged);
        }

        // When the node is copied, we need to remember which object corresponds to
        // which by updating the copy dictionary
        protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env)
        {
            base.CopyChildren(newgroup, env);
            // newgroup is the copy of this node, so the cast holds. env maps each original child
            // to its copy; without these lookups the copy's fields would still point at this
            // node's texts.
            InfoNode tn = (InfoNode)newgroup;
            tn.myMessage = (GoText)env[this.myMessage];
            tn.myPartnum = (GoText)env[this.myPartnum];
        }

        // User is allowed to resize, but not smaller than a minimum
        public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max)
        {
            // The caller's min is replaced, so a node never shrinks below 100x50 whatever the view
            // passes.
            base.DoResize(view, origRect, newPoint, whichHandle, evttype, new SizeF(100, 50), max);
        }
    }

    // The GoLabeledLink that we use in the example

    [Serializable]
    public class InfoLink : GoLabeledLink
    {
        // just some link properties, define the initial look
        public InfoLink()
        {
            this.Orthogonal = true;
            // Links cannot be selected, so the user cannot pick or edit them.
            this.Selectable = false;
            this.PenColor = Color.Blue;
            this.BrushColor = Color.Blue;
            this.ToArrow = true;
        }

        // When layout happens, the middle segment is recalculated,
        // so also lay out the middle label.
        protected override void LayoutMidLabel(GoObject childchanged)
        {
            GoObject label = this.MidLabel;
            if (label != null)
            {
                GoLink link = this.RealLink;
                // must have three points to find the middle segment
                if (link.PointsCount < 3) { return; }
                PointF start = link.GetPoint(link.PointsCount / 2 - 1);
                PointF end = link.GetPoint(link.PointsCount / 2);

                // find where on the middle segment the mid-label should go
                this.PositionMidLabel(label, start, end);
            }
        }
    }
}
