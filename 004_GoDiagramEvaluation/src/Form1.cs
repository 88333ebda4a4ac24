/*
 * A launcher window that uses a GoView as a clickable surface: a fixed vertical menu sits on its
 * own layer, and a grid of icon nodes on the default layer opens files or web pages through the
 * shell. Clicking a menu item highlights it, clears the default layer and refills it with nodes
 * for files found under directories derived from the start-up path, or for fixed links.
 * AddActionIcon places each node at a shared iconPos cursor, which it advances, and DeleteNodes
 * resets that cursor beside the menu. Scrolling moves the menu so it stays at the view's top-left.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using Northwoods.Go;
using Microsoft.Win32;

namespace GoDiagramEvaluation {
  public class Form1 : Form {
    public Form1() {
      InitializeComponent();
      InitView();
    }

    /// <summary>
    /// Must run after InitializeComponent, which creates goView1. The menu is built before
    /// DeleteNodes because DeleteNodes reads MenuGroup's bounds.
    /// </summary>
    protected void InitView() {
      goView1.BackColor = Color.FromArgb(50, 50, 50);

      string startupPath = Application.StartupPath;
      string binPath = @"bin";
      // The comparison is case-insensitive. A start path like C:\x\bin gives C:\x\; any other path
      // keeps RootDir's initial value.
      if (startupPath.ToLower().EndsWith(binPath)) {
        RootDir = startupPath.Substring(0, startupPath.Length-binPath.Length);
      }

      // With every edit disabled the view is read-only, but clicks and hover still raise
      // ObjectSingleClicked and ObjectEnterLeave.
      goView1.AllowCopy = false;
      goView1.AllowDelete = false;
      goView1.AllowDragOut = false;
      goView1.AllowDrop = false;
      goView1.AllowEdit = false;
      goView1.AllowInsert = false;
      goView1.AllowLink = false;
      goView1.AllowMove = false;
      goView1.ShowHorizontalScrollBar = GoViewScrollBarVisibility.Never;

      // Each directory ends in a backslash so file masks and names can be appended directly.
      DocsDir = RootDir + @"docs\";
      BinDir = RootDir + @"bin\";
      SamplesDir = RootDir + @"Samples\";
      SamplesVBDir = RootDir + @"SamplesVB\";

      // make menu group
      GoListGroup menugroup = new GoListGroup();
      menugroup.Selectable = false;
      menugroup.Orientation = Orientation.Vertical;
      menugroup.LinePen = Pens.Black;
      menugroup.BorderPenColor = Color.Black;
      MenuItem samplesdocsMenu = GetMenuItem("Documentation");
      menugroup.Add(samplesdocsMenu);
      menugroup.Add(GetMenuItem("Sample Projects"));
      menugroup.Add(GetMenuItem("Run Samples"));
      menugroup.Add(GetMenuItem("Support"));
      menugroup.Add(GetMenuItem("Buy"));

      // widen list to largest width
      float maxWidth = 0;
      // Child 1 of each MenuItem is its GoText label, following the MenuItem constructor's add
      // order.
      foreach (GoObject o in menugroup) {
        GoText l = (o is GoGroup ? (GoGroup)o : null)[1] as GoText;
        if (l.Width > maxWidth) maxWidth = l.Width;
      }
      // Adds 90 to the widest label, so a widest label of 110 gives 200. That width goes to every
      // row's background rectangle (child 0), so highlighted rows share one width.
      maxWidth = maxWidth + 60 + 30;
      foreach (GoObject o in menugroup) {
        ((o is GoGroup ? (GoGroup)o : null)[0] as GoRectangle).Width = maxWidth;
      }
      MenuGroup = menugroup;

      GoDocument doc = goView1.Document;
      // Keeping the menu on a separate layer lets DeleteNodes clear the default layer without
      // removing the menu.
      MenuLayer = doc.Layers.CreateNewLayerBefore(doc.Layers.Default);
      MenuLayer.Add(menugroup);
      // Pinning the menu to DocPosition puts it at the view's visible top-left. The bounds are
      // recomputed so the document extent includes it.
      MenuGroup.Position = goView1.DocPosition;
      goView1.Document.Bounds = goView1.Document.ComputeBounds();

      // At this point the default layer is empty, so the call only places the first icon position
      // beside the menu.
      DeleteNodes();
      browserIcon = GetBrowserIcon();
      this.Text = this.Text + " for evaluation in " + RootDir;

      // Initialize with Documentation
      ShowItemsForMenuItem(samplesdocsMenu);
    }

    private MenuItem GetMenuItem(string label) {
      MenuItem mi = new MenuItem(label);
      return mi;
    }

    /// <summary>
    /// Hover feedback for any GoText, menu labels and node labels alike: the text being left turns
    /// white and the text being entered turns yellow.
    /// </summary>
    private void goView1_ObjectEnterLeave(object sender, GoObjectEnterLeaveEventArgs e) {
      if (e.From is GoText) ((e.From as GoText)).TextColor = Color.White;
      if (e.To is GoText) ((e.To as GoText)).TextColor = Color.Yellow;
    }

    /// <summary>
    /// A click on a node's icon or label reaches the ActionNode through ParentNode. A click on a
    /// menu part reaches the MenuItem through its direct Parent. Actions other than "open" are
    /// ignored.
    /// </summary>
    private void goView1_ObjectSingleClicked(object sender, GoObjectEventArgs e) {
      if (e.GoObject.ParentNode is ActionNode) {
        ActionNode a = (e.GoObject.ParentNode as ActionNode);
        if (a.Action == "open") {
          goView1.UseWaitCursor = true;
          try {
            // The shell opens the path or URL with its associated program. The finally block
            // clears the wait cursor even when this throws.
            Process.Start(a.Fullpath);
          }
          catch (Exception ex) {
            MessageBox.Show("Could not open " + a.Fullpath + "\n" + ex.Message);
          }
          finally {
            goView1.UseWaitCursor = false;
          }
        }
      }
      else if (e.GoObject.Parent is MenuItem) {
        MenuItem item = (e.GoObject.Parent as MenuItem);
        ShowItemsForMenuItem(item);
      }
    }

    /// <summary>
    /// A null item does nothing. Otherwise the item is highlighted, old nodes are removed and new
    /// content is chosen by label text; an unknown label shows a message over an empty area.
    /// </summary>
    protected void ShowItemsForMenuItem(MenuItem mi) {
      if (mi == null) return;
      mi.Highlight = true;
      GoText label = mi.Label;
      if (label != null) {
        DeleteNodes();
        switch (label.Text) {
          case "Documentation":
            // Only the top level of the docs directory is searched: PDF files first, then RTF.
            FileInfo[] docs = GetFiles(DocsDir, "*.pdf", false);
            for (int i = 0; i < docs.Length; i++) {
              FileInfo file = docs[i];
              AddActionIcon(null, file.Name, "open", file.FullName);
            }
            docs = GetFiles(DocsDir, "*.rtf", false);
            for (int i = 0; i < docs.Length; i++) {
              FileInfo file = docs[i];
              AddActionIcon(null, file.Name, "open", file.FullName);
            }
            // Web links pass the browser icon. File entries pass null, so AddActionIcon uses each
            // file's associated icon.
            AddActionIcon(browserIcon, "API Reference", "open", "http://www.vendor.example/products/godiagram/documentation.html");
            AddActionIcon(browserIcon, "GoDiagram FAQ", "open", DocsDir+@"\faq\GoDiagramFAQ.htm");
            break;
          case "Sample Projects":
            FileInfo[] projs = GetFiles(SamplesDir, "*.sln", false);
            for (int i = 0; i < projs.Length; i++) {
              FileInfo file = projs[i];
              AddActionIcon(null, file.Name, "open", file.FullName);
            }
            FileInfo[] vbs = GetFiles(SamplesVBDir, "*.sln", false);
            for (int i = 0; i < vbs.Length; i++) {
              FileInfo file = vbs[i];
              AddActionIcon(null, file.Name, "open", file.FullName);
            }
            break;
          case "Run Samples":
            FileInfo[] exes = GetFiles(BinDir, "*.exe", false);
            for (int i = 0; i < exes.Length; i++) {
              FileInfo file = exes[i];
              // These two executables are skipped by case-insensitive name. The shown label drops
              // ".exe".
              if (file.Name.ToLower() == "evaluation.exe" || file.Name.ToLower() == "licensemanager.exe") continue;
              AddActionIcon(null, file.Name.Replace(".exe", ""), "open", file.FullName);
            }
            break;
          case "Support":
            AddActionIcon(browserIcon, "GoDiagram FAQ", "open", DocsDir + @"\faq\GoDiagramFAQ.htm");
            AddActionIcon(browserIcon, "Contact Support", "open", "http://www.vendor.example/contact.html");
            AddActionIcon(browserIcon, "Support Forums", "open", "http://forum.vendor.example/");
            AddActionIcon(browserIcon, "News (twitter)", "open", "https://twitter.com/ExampleVendorNews");
            break;
          case "Buy":
            AddActionIcon(browserIcon, "Buy Now", "open", "http://www.vendor.example/sales/index.html");
            AddActionIcon(browserIcon, "Contact Sales", "open", "http://www.vendor.example/contact.html");
            FileInfo[] licenses = GetFiles(BinDir, "license*.exe", false);
            for (int i = 0; i < licenses.Length; i++) {
              FileInfo file = licenses[i];
              AddActionIcon(null, file.Name.Replace(".exe", ""), "open", file.FullName);
            }
            AddActionIcon(browserIcon, "Software License Agreement", "open", "https://www.vendor.example/Sales/Info/SoftwareLicenseAgreement.pdf");
            break;
          default:
            MessageBox.Show("menu item " + label.Text);
            break;
        }
      }
    }

    /// <summary>
    /// Clearing the default layer removes every action node but leaves the menu layer alone. The
    /// cursor restarts 20 units right of the menu and 20 below its top.
    /// </summary>
    protected void DeleteNodes() {
      GoLayer layer = goView1.Document.Layers.Default;
      layer.Clear();
      iconPos = new PointF(MenuGroup.Right + 20, MenuGroup.Top + 20);
    }
    /// <summary>
    /// The icon is chosen in order: the given icon, the path's associated icon, go.ico in the docs
    /// directory, then the system application icon.
    /// </summary>
    protected void AddActionIcon(Icon useThisIcon, string label, string action, string fullpath) {
      Icon icon;
      if (useThisIcon != null) {
        icon = useThisIcon;
      }
      else {
        icon = IconFromFilePath(fullpath);
        if (icon == null)
          icon = IconFromFilePath(DocsDir + "go.ico");
        if (icon == null)
          icon = SystemIcons.Application;
      }
      Bitmap iconBitmap = icon.ToBitmap();

      GoImage img = new GoImage();
      img.Image = iconBitmap;
      // Icons wider than 64 pixels are scaled to 64x64; narrower ones are left as they are.
      if (img.Image.Width > 64)
        img.Image = ResizeImage(img.Image, new Size(64, 64));
      // Known long names get line breaks, so "LicenseManager" shows on two lines; Multiline below
      // lets the breaks display.
      label = label.Replace("UserGuide", "\nUser Guide");
      label = label.Replace("LicenseAgreement", "\nLicense\nAgreement");
      label = label.Replace("LicenseManager", "License\nManager");
      img.Selectable = false;
      ActionNode node = new ActionNode();
      node.Initialize(null, null, label);
      node.Action = action;
      node.Fullpath = fullpath;
      node.Icon = img;
      node.Label.TextColor = Color.White;
      node.Label.Multiline = true;
      goView1.Document.Add(node);
      // After placing the node, the cursor moves to its right plus a 20-unit gap. If a node of the
      // same width would pass the view's right edge, the cursor wraps to a new row under this
      // node. For example, a node at y=20 that is 60 high starts the next row at y=100.
      node.Position = iconPos;
      iconPos.X = node.Right + 20;
      if (iconPos.X + node.Width + 20 > goView1.DocExtent.Right) {
        iconPos = new PointF(MenuGroup.Right + 20, iconPos.Y + node.Height + 20);
      }
    }
    /// <summary>
    /// Draws into a new bitmap of exactly the given size with bicubic interpolation, so the aspect
    /// ratio is not kept.
    /// </summary>
    public Image ResizeImage(Image image, Size size) {
      Image newimg = new Bitmap(size.Width, size.Height);
      using (Graphics g = Graphics.FromImage(newimg)) {
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
        g.DrawImage(image, 0, 0, size.Width, size.Height);
      }
      return newimg;
    }

    /// <summary>
    /// Reads the user's http ProgId from the registry, defaulting to "IE.HTTP", and finds its open
    /// command under HKCR. The icon comes from that command's executable, falling back to
    /// iexplore.exe under ProgramFiles; the result can be null.
    /// </summary>
    protected Icon GetBrowserIcon() {
      string browserName = @"IE.HTTP";

      using (RegistryKey userChoiceKey =
        Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice")) {
        if (userChoiceKey != null) {
          object progIdValue = userChoiceKey.GetValue(@"Progid");
          if (progIdValue != null)
            browserName = progIdValue.ToString();
        }
      }
      Icon browserIcon = null;
      string command = browserName + @"\shell\open\command";
      using (RegistryKey browserKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(command))
      {
        if (browserKey != null)
        {
          try
          {
            // Quotes are removed, the text is lowercased, and everything after the last ".exe" is
            // cut. For example, "C:\b\x.exe" -- "%1" becomes c:\b\x.exe. Any exception here is
            // swallowed and leaves the icon null.
            command = browserKey.GetValue(null).ToString().ToLower().Replace("\"", "");
            if (!command.EndsWith(".exe"))
              command = command.Substring(0, command.LastIndexOf(".exe", StringComparison.Ordinal) + 4);
            browserIcon = IconFromFilePath(command);
          }
          catch
          {
          }
        }
      }
      if (browserIcon == null)
        browserIcon = IconFromFilePath(Environment.GetEnvironmentVariable("ProgramFiles") + @"\Internet Explorer\iexplore.exe");
      return browserIcon;
    }

    /// <summary>
    /// On failure it shows a message and returns an empty array, so callers can loop without a null
    /// check.
    /// </summary>
    protected FileInfo[] GetFiles(string path, string wildcard, bool subdirs) {
      FileInfo[] files = new FileInfo[0];
      try {
        DirectoryInfo info = new DirectoryInfo(path);
        files = info.GetFiles(wildcard, subdirs ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
      }
      catch {
        MessageBox.Show("Exception looking for files that match " + path + wildcard);
      }
      return files;
    }
    /// <summary>
    /// Returns null when extraction throws.
    /// </summary>
    public Icon IconFromFilePath(string filePath) {
      var result = (Icon)null;
      try {
        result = System.Drawing.Icon.ExtractAssociatedIcon(filePath);
      }
      catch { }
      return result;
    }
    /// <summary>
    /// Asks for the 48x48 image in the icon file and wraps its bitmap in a GoImage.
    /// </summary>
    protected GoImage LoadIcon(string file) {
      Icon icon = new Icon(file, 48, 48);
      Bitmap image = icon.ToBitmap();
      var result = new GoImage();
      result.Image = image;
      return result;
    }

    /// <summary>
    /// Scrolling changes DocPosition; moving the menu with it keeps the menu fixed on screen, as
    /// set up in InitView.
    /// </summary>
    private void goView1_PropertyChanged(object sender, PropertyChangedEventArgs e) {
      if (e.PropertyName == "DocPosition") {
        MenuGroup.Position = goView1.DocPosition;
        goView1.Document.Bounds = goView1.Document.ComputeBounds();
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #region Windows Form Designer generated code

    /// <summary>
    /// Cursor for the next node's position, shared by DeleteNodes and AddActionIcon.
    /// </summary>
    private PointF iconPos = new PointF(0, 0);
    /// <summary>
    /// Used as is unless the start path ends in "bin".
    /// </summary>
    private string RootDir = @"C:\godiagram\";
    private string DocsDir = @"";
    private string BinDir = @"";
    private string SamplesDir = @"";
    private string SamplesVBDir = @"";
    /// <summary>
    /// Set in InitView before DeleteNodes or the PropertyChanged handler read it.
    /// </summary>
    private GoListGroup MenuGroup;
    private GoLayer MenuLayer;
    /// <summary>
    /// May be null; web links then fall through to AddActionIcon's fallback icons.
    /// </summary>
    private Icon browserIcon;

    private IContainer components = null;
    private GoView goView1;
    /// <summary>
    /// Wires the three view event handlers. InitView later replaces the BackColor set here.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
      this.goView1 = new Northwoods.Go.GoView();
      this.SuspendLayout();
      // 
      // goView1
      // 
      this.goView1.ArrowMoveLarge = 10F;
      this.goView1.ArrowMoveSmall = 1F;
      this.goView1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
      this.goView1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.goView1.Location = new System.Drawing.Point(0, 0);
      this.goView1.Name = "goView1";
      this.goView1.ShowHorizontalScrollBar = Northwoods.Go.GoViewScrollBarVisibility.Never;
      this.goView1.Size = new System.Drawing.Size(866, 483);
      this.goView1.TabIndex = 0;
      this.goView1.Text = "goView1";
      this.goView1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.goView1_PropertyChanged);
      this.goView1.ObjectSingleClicked += new Northwoods.Go.GoObjectEventHandler(this.goView1_ObjectSingleClicked);
      this.goView1.ObjectEnterLeave += new Northwoods.Go.GoObjectEnterLeaveEventHandler(this.goView1_ObjectEnterLeave);
      // 
      // Form1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(866, 483);
      this.Controls.Add(this.goView1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "Form1";
      this.Text = "GoDiagram Evaluation Explorer";
      this.ResumeLayout(false);

    }
    #endregion
  }

  /// <summary>
  /// An iconic node that carries the verb and path or URL read when it is clicked.
  /// </summary>
  public class ActionNode : GoIconicNode {
    public string Action { get; set; }
    public string Fullpath { get; set; }
  }

  /// <summary>
  /// Children are added in a fixed order: 0 background rectangle, 1 label, 2 circle. Label and
  /// Background depend on that order.
  /// </summary>
  public class MenuItem : GoGroup {
    /// <summary>
    /// Shared by all instances, so at most one menu item is highlighted at a time.
    /// </summary>
    static MenuItem highlightedMenu = null;

    public MenuItem(string label) {
      // r sets the font size and the circle diameter, and gives a 45-unit background square (12 ×
      // 3.75).
      float r = 12;
      Selectable = false;
      GoRectangle background = new GoRectangle();
      background.Pen = null;
      background.Brush = null;
      background.Size = new SizeF(r * 3.75f, r * 3.75f);
      background.Location = new PointF(0, 0);
      background.Selectable = false;
      this.Add(background);

      GoText text = new GoText();
      text.FontSize = r;
      text.FamilyName = "Arial";
      text.Text = label;
      text.TextColor = Color.White;
      text.Selectable = false;
      // The label's middle-left is attached to the square's middle-right, so the text begins just
      // after the circle's square.
      text.SetSpotLocation(GoObject.MiddleLeft, background, GoObject.MiddleRight, 0, 0);
      this.Add(text);

      GoEllipse circle = new GoEllipse();
      circle.Size = new SizeF(r, r);
      circle.Selectable = false;
      circle.PenColor = Color.Wheat;
      circle.Center = background.Center;
      Add(circle);
    }

    public GoText Label {
      get {
        return this[1] as GoText;
      }
    }

    public GoRectangle Background {
      get {
        return this[0] as GoRectangle;
      }
    }

    /// <summary>
    /// Write-only. Setting true first unhighlights the previous item, then fills this background
    /// grey and records it. Setting false only removes the brush.
    /// </summary>
    public bool Highlight {
      set {
        GoRectangle bg = this.Background;
        if (bg != null) {
          if (value) {
            if (highlightedMenu != null)
              highlightedMenu.Highlight = false;
            bg.BrushColor = Color.FromArgb(65, 65, 65);
            highlightedMenu = this;
          }
          else {
            bg.Brush = null;
          }
        }
      }
    }
  }
}
