using Northwoods.Go;
using Northwoods.Go.Xml;
using Demo1;

namespace Demo1 {
    /// <summary>
    /// Writes diagrams of text nodes, links and subgraphs as XML.
    /// </summary>
    public class XmlSubGraphTextNodeWriter : GoXmlWriter {

        /// <summary>
        /// Construct a GoXmlWriter that saves an XML file
        /// that describes all of the GoNodes and GoLinks in a GoDocument
        /// </summary>
        public XmlSubGraphTextNodeWriter() {
            // Readers match this root element name, so changing it breaks loading of files already
            // saved.
            this.RootElementName = "SubGraphsWithTextNodes";
            this.NodesGeneratedFirst = true;  // useful only if the nodes might be contained within links
        }

        /// <summary>
        /// Sets up the <see cref="IGoXmlTransformer"/>s for this IGoXmlReaderWriter object.
        /// </summary>
        /// <remarks>
        /// This method calls the static Init method of this class.
        /// </remarks>
        public override void RegisterTransformers() {
            // The reader calls the same Init, so both sides always share one set of element names
            // and bindings.
            Init(this);
        }

        /// <summary>
        /// This initialization function is also called by the reader.
        /// </summary>
        /// <param name="rw">An XML reader or writer.</param>
        public static void Init(GoXmlReaderWriterBase rw) {
            // GoTextNode
            GoXmlBindingTransformer btTN = new GoXmlBindingTransformer("TextNode", new GoTextNode());
            // Lets links refer to this node's ports by name in the from and to attributes.
            btTN.HandlesNamedPorts = true;
            btTN.AddBinding("Text", "Text");
            btTN.AddBinding("xy", "Position");
            btTN.AddBinding("TextColor", "Label.TextColor");
            btTN.AddBinding("BackColor", "Shape.BrushColor");
            btTN.AddBinding("Multiline", "Label.Multiline");
            btTN.AddBinding("Wrapping", "Label.Wrapping");
            rw.AddTransformer(btTN);

            // GoLink example
            GoLink link = new GoLink();
            link.ToArrow = true;
            GoXmlBindingTransformer btLink = new GoXmlBindingTransformer("Link", link);
            btLink.AddBinding("from", "FromPort");
            btLink.AddBinding("to", "ToPort");
            rw.AddTransformer(btLink);

            // for completeness
            GoLabeledLink labeledLink = new GoLabeledLink();
            labeledLink.ToArrow = true;
            // The label is made non-selectable so that clicks go to the link rather than to its
            // text.
            GoText midLabel = new GoText();
            midLabel.Selectable = false;
            labeledLink.MidLabel = midLabel;
            GoXmlBindingTransformer btLink2 = new GoXmlBindingTransformer("LabeledLink", labeledLink);
            btLink2.AddBinding("from", "FromPort");
            btLink2.AddBinding("to", "ToPort");
            btLink2.AddBinding("Text", "MidLabel.Text");
            rw.AddTransformer(btLink2);

            // GoSubGraph using GoPort as the "port"
            var st = new GoSubGraph();
            st.Port = new GoPort();
            GoXmlBindingTransformer sg2 = new GoXmlBindingTransformer("SubGraph", st);
            // Named ports are not on by default, so without this, links to subgraphs can't be
            // resolved.
            sg2.HandlesNamedPorts = true;  // must do this explicitly
            sg2.HandlesChildren = true;
            sg2.HandlesChildAttributes = true;
            // Children of collapsed subgraphs are saved and restored as well.
            sg2.HandlesSubGraphCollapsedChildren = true;
            sg2.AddBinding("Text", "Text");
            sg2.AddBinding("xy", "Position");
            rw.AddTransformer(sg2);
        }
    }


    public class XmlSubGraphTextNodeReader : GoXmlReader {

        /// <summary>
        /// Construct a GoXmlReader that reads an XML diagram file.
        /// </summary>
        public XmlSubGraphTextNodeReader() : base() {}

        /// <summary>
        /// Sets up the <see cref="IGoXmlTransformer"/>s for this IGoXmlReaderWriter object.
        /// </summary>
        public override void RegisterTransformers() {
            XmlSubGraphTextNodeWriter.Init(this);
        }
    }
}
