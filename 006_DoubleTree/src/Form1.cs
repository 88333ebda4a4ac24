using Northwoods.Go;
using Northwoods.Go.Layout;
using Northwoods.Go.Xml;

namespace DoubleTree;

public class Form1 : Form
{
    private System.ComponentModel.IContainer? components = null;
    private GoView goView1;

    public Form1()
    {
        InitializeComponent();
    }

    [STAThread]
    static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new Form1());
    }

    private void Form1_Load(object? sender, EventArgs e)
    {
        // this sets the cursor for the view
        goView1.UseWaitCursor = true;

        GoDocument doc = goView1.Document;
        GoLayoutTree layout;
        GoLayoutTreeNetwork network;
        // The resource name must be the root namespace followed by the file name.
        using (var stream = typeof(Form1).Assembly.GetManifestResourceStream("DoubleTree.data.xml"))
        {
            GoBasicNode node = new()
            {
                Shape = new GoRoundedRectangle(),
                LabelSpot = GoObject.Middle,
                Text = "",
                Label = { Multiline = true },
                Port = { EndSegmentLength = 18 }
            };
            GoXmlBindingTransformer t = new("node", node);
            t.AddBinding("text", "Text");
            // The "dir" value becomes the bit set tested by both layout passes.
            t.AddBinding("dir", "UserFlags");
            t.AddBinding("color", "Shape.BrushColor");
            t.TreeStructured = true;  // lays out nodes as single-links-in tree
            t.TreeLinkPrototype = new GoLink { ToArrow = true };
            GoXmlReader reader = new();
            reader.AddTransformer(t);
            reader.RootObject = doc;
            reader.Consume(stream);
        }

        // the UserFlags property decides which side of the tree a node is excluded from

        layout = new();
        // to perform multiple layouts of the same node network, you must construct
        // a new instance to hold the network of nodes
        network = new GoLayoutTreeNetwork(doc);
        // each layout uses a different subtree of the total resulting network:
        // remove every node with bit value 1 together with all of its destination nodes
        foreach (GoObject obj in doc)
        {
            // UserFlags bit 1 keeps a node and its subtree out of the left-growing pass. A node
            // with flags 3 is removed from both networks, so neither pass positions it.
            if (obj is IGoNode ton &&
                (ton.UserFlags & 1) == 1)
                DeleteNetworkChildren(ton, network);
        }
        layout.Document = doc;
        layout.Network = network;
        // override defaults
        layout.Angle = 180;  // children to the left of their root
        layout.SetsPortSpot = false;
        layout.PerformLayout();

        // The first network had nodes deleted, so the second pass needs a fresh one built from the
        // full document.
        layout = new();
        // to perform multiple layouts of the same node network, you must construct
        // a new instance to hold the network of nodes
        network = new GoLayoutTreeNetwork(doc);
        // remove every node with bit value 2 together with all of its destination nodes
        foreach (GoObject obj in doc)
        {
            if (obj is IGoNode ton &&
                (ton.UserFlags & 2) == 2)
                DeleteNetworkChildren(ton, network);
        }
        layout.Document = doc;
        layout.Network = network;
        // override defaults
        layout.Angle = 0;  // 0 is to the right, children to the right of their root
        layout.SetsPortSpot = false;
        // Keeps the root where the first pass placed it, so both halves grow from the same root.
        layout.Arrangement =
        GoLayoutTreeArrangement.FixedRoots;
        layout.PerformLayout();

        // all done, adjust the client area
        ClientSize = new((int)goView1.DocumentSize.Width + 10, (int)goView1.DocumentSize.Height + 10);
        // and scroll to the left-top corner
        goView1.DocPosition = goView1.DocumentTopLeft;
        // restore the default cursor
        goView1.UseWaitCursor = false;
    }

    // only used when performing multiple layouts on the same node network that aren't just the whole network
    private void DeleteNetworkChildren(IGoNode? parent, GoLayoutTreeNetwork net)
    {
        if (parent == null) return;
        foreach (var d in parent.Destinations)
        {
            DeleteNetworkChildren(d, net);
        }
        // Descendants are removed before the node itself, so a whole subtree leaves the layout
        // network together. Only the network changes; the document keeps every node.
        net!.DeleteNode(parent.GoObject);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        goView1 = new GoView();
        SuspendLayout();
        // 
        // goView1
        // 
        goView1.ArrowMoveLarge = 10F;
        goView1.ArrowMoveSmall = 1F;
        goView1.BackColor = Color.White;
        goView1.Dock = DockStyle.Fill;
        goView1.Location = new Point(0, 0);
        goView1.Name = "goView1";
        goView1.Size = new Size(611, 856);
        goView1.TabIndex = 0;
        goView1.Text = "goView1";
        // 
        // Form1
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(611, 856);
        Controls.Add(goView1);
        Name = "Form1";
        Text = "Double Tree - Northwoods Software GoDiagram";
        Load += Form1_Load;
        ResumeLayout(false);
    }
}
