/*
 * Edits one color through five tabbed color models (RGB, CMY, CMYK, HSB and HSL), each offering
 * sliders or a wheel plus numeric spinners over the same stored GoColor. Input flows inward from a
 * slider, wheel, spinner or the hex box into myColor. It then flows outward: OnColorChanged raises
 * ColorChanged, and UpdateControls pushes the color to every slider, wheel and spinner in every
 * tab. The mySuspendUpdates flag is set during that push and makes each change handler ignore the
 * events the push itself causes, which keeps the round trip from looping. Scroll start and finish
 * from the sliders and wheels are re-raised as the panel's own events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw
{
  /// <exclude />
  internal class GoColorModelPanel : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// InitializeComponent must run first because the slider and wheel fields are created there.
    /// The subscriptions below forward scroll start and finish from all twelve sliders and both
    /// wheels to the panel's MouseScrollStart and MouseScrollFinish.
    /// </summary>
    public GoColorModelPanel()
    {
      InitializeComponent();

      myRgbRedSlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myRgbRedSlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);
      myRgbGreenSlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myRgbGreenSlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);
      myRgbBlueSlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myRgbBlueSlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);

      myCmyCyanSlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myCmyCyanSlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);
      myCmyMagentaSlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myCmyMagentaSlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);
      myCmyYellowSlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myCmyYellowSlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);

      myCmykCyanSlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myCmykCyanSlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);
      myCmykMagentaSlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myCmykMagentaSlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);
      myCmykYellowSlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myCmykYellowSlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);
      myCmykKeySlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myCmykKeySlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);

      myHsbBrightnessSlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myHsbBrightnessSlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);
      myHsbWheel.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myHsbWheel.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);

      myHslLuminanceSlider.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myHslLuminanceSlider.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);
      myHslWheel.MouseScrollStart += new System.EventHandler(Slider_MouseScrollStart);
      myHslWheel.MouseScrollFinish += new System.EventHandler(Slider_MouseScrollFinish);
    }

    /// <summary>
    /// Setting a value that Equals the current one does nothing, so no ColorChanged is raised and
    /// the controls are not refreshed; a different value is stored and announced.
    /// </summary>
    public GoColor Color
    {
      get { return myColor; }
      set
      {
        if (! myColor.Equals(value))
        {
          myColor = value;
          RaiseColorChangedEvent();
        }
      }
    }

    private void RaiseColorChangedEvent()
    {
      OnColorChanged(System.EventArgs.Empty);
    }

    /// <summary>
    /// Subscribers are notified before UpdateControls runs, so a handler here still sees the other
    /// controls as they were before this change was pushed to them.
    /// </summary>
    protected virtual void OnColorChanged(System.EventArgs e)
    {
      if (ColorChanged != null)
        ColorChanged(this, e);
      UpdateControls();
    }
    public event System.EventHandler ColorChanged;

    /// <summary>
    /// Pushes myColor to every slider, wheel and spinner, scaling each component to its spinner's
    /// range: times 255 for RGB, times 100 for CMY, CMYK, saturation, brightness and luminance, and
    /// hue copied as is in degrees.
    /// </summary>
    private void UpdateControls()
    {
      if (mySuspendUpdates)
        return;

      // Hue spinners allow up to 360, and 360 is folded to 0. Setting the value while updates are
      // not suspended fires its ValueChanged handler, which writes hue 0 into myColor and raises
      // ColorChanged. The recursive call then does the normal refresh, so spinning hue to 360 ends
      // with hue 0 everywhere.
      if (myHsbHueValue.Value > 359) {
        myHsbHueValue.Value = 0;
        UpdateControls();
        return;
      }

      if (myHslHueValue.Value > 359) {
        myHslHueValue.Value = 0;
        UpdateControls();
        return;
      }

      // While this flag is set, every change handler below returns without writing, so the values
      // pushed here do not echo back into myColor. Both early returns above come before it is set.
      mySuspendUpdates = true;

      myRgbRedSlider.Color = this.Color;
      myRgbGreenSlider.Color = this.Color;
      myRgbBlueSlider.Color = this.Color;

      myCmyCyanSlider.Color = this.Color;
      myCmyMagentaSlider.Color = this.Color;
      myCmyYellowSlider.Color = this.Color;

      myCmykCyanSlider.Color = this.Color;
      myCmykMagentaSlider.Color = this.Color;
      myCmykYellowSlider.Color = this.Color;
      myCmykKeySlider.Color = this.Color;

      myHsbWheel.Color = this.Color;
      myHsbBrightnessSlider.Color = this.Color;

      myHslWheel.Color = this.Color;
      myHslLuminanceSlider.Color = this.Color;

      // RgbRed 1.0 becomes 255 here, and myRgbRedValue_ValueChanged turns 255 back into 1.0.
      myRgbRedValue.Value = (decimal)(this.Color.RgbRed * 255.0f);
      myRgbGreenValue.Value = (decimal)(this.Color.RgbGreen * 255.0f);
      myRgbBlueValue.Value = (decimal)(this.Color.RgbBlue * 255.0f);
      myCmyCyanValue.Value = (decimal)(this.Color.CmyCyan * 100.0f);
      myCmyMagentaValue.Value = (decimal)(this.Color.CmyMagenta * 100.0f);
      myCmyYellowValue.Value = (decimal)(this.Color.CmyYellow * 100.0f);
      myCmykCyanValue.Value = (decimal)(this.Color.CmykCyan * 100.0f);
      myCmykMagentaValue.Value = (decimal)(this.Color.CmykMagenta * 100.0f);
      myCmykYellowValue.Value = (decimal)(this.Color.CmykYellow * 100.0f);
      myCmykKeyValue.Value = (decimal)(this.Color.CmykKey * 100.0f);
      myHsbHueValue.Value = (decimal)this.Color.HsbHue;
      myHsbSaturationValue.Value = (decimal)(this.Color.HsbSaturation * 100.0f);
      myHsbBrightnessValue.Value = (decimal)(this.Color.HsbBrightness * 100.0f);


      myHslHueValue.Value = (decimal)this.Color.HslHue;
      myHslSaturationValue.Value = (decimal)(this.Color.HslSaturation * 100.0f);
      myHslLuminanceValue.Value = (decimal)(this.Color.HslLuminance * 100.0f);

      // Cleared only after every control has been set, so handlers fired partway through the push
      // still see the flag on.
      mySuspendUpdates = false;
    }

    /// <summary>
    /// Re-raises with the panel as sender, so subscribers cannot tell which slider or wheel began
    /// scrolling.
    /// </summary>
    private void Slider_MouseScrollStart(object sender, System.EventArgs e)
    {
      if (MouseScrollStart != null)
        MouseScrollStart(this, System.EventArgs.Empty);
    }

    private void Slider_MouseScrollFinish(object sender, System.EventArgs e)
    {
      if (MouseScrollFinish != null)
        MouseScrollFinish(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// The setter already refreshes the controls when the color changed. The extra UpdateControls
    /// call refreshes them even when the setter found an equal color and did nothing.
    /// </summary>
    private void Slider_ColorChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        this.Color = ((GoColorSlider)sender).Color;
        UpdateControls();
      }
    }

    /// <summary>
    /// Same path as Slider_ColorChanged, for the HSB wheel; HslWheel_ColorChanged does the same for
    /// the HSL wheel.
    /// </summary>
    private void HsbWheel_ColorChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        this.Color = ((GoHsbColorWheel)sender).Color;
        UpdateControls();
      }
    }

    private void HslWheel_ColorChanged(object sender, System.EventArgs e)
    {
      if (!mySuspendUpdates) {
        this.Color = ((GoHslColorWheel)sender).Color;
        UpdateControls();
      }
    }

    /// <summary>
    /// Spinner handlers write one component straight into myColor, skipping the setter's equality
    /// check, so ColorChanged is raised on every user edit. A red value of 128 becomes 128/255,
    /// about 0.502.
    /// </summary>
    private void myRgbRedValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.RgbRed = (float)((float)myRgbRedValue.Value / 255.0f);
        RaiseColorChangedEvent();
      }
    }

    private void myRgbGreenValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.RgbGreen = (float)((float)myRgbGreenValue.Value / 255.0f);
        RaiseColorChangedEvent();
      }
    }

    private void myRgbBlueValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.RgbBlue = (float)((float)myRgbBlueValue.Value / 255.0f);
        RaiseColorChangedEvent();
      }
    }

    /// <summary>
    /// CMY, CMYK, saturation, brightness and luminance spinners hold percentages, so 40 becomes
    /// 0.4.
    /// </summary>
    private void myCmyCyanValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.CmyCyan = (float)((float)myCmyCyanValue.Value / 100.0f);
        RaiseColorChangedEvent();
      }
    }

    private void myCmyMagentaValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.CmyMagenta = (float)((float)myCmyMagentaValue.Value / 100.0f);
        RaiseColorChangedEvent();
      }
    }

    private void myCmyYellowValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.CmyYellow = (float)((float)myCmyYellowValue.Value / 100.0f);
        RaiseColorChangedEvent();
      }
    }

    private void myCmykCyanValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.CmykCyan = (float)((float)myCmykCyanValue.Value / 100.0f);
        RaiseColorChangedEvent();
      }
    }

    private void myCmykMagentaValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.CmykMagenta = (float)((float)myCmykMagentaValue.Value / 100.0f);
        RaiseColorChangedEvent();
      }
    }

    private void myCmykYellowValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.CmykYellow = (float)((float)myCmykYellowValue.Value / 100.0f);
        RaiseColorChangedEvent();
      }
    }

    private void myCmykKeyValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.CmykKey = (float)((float)myCmykKeyValue.Value / 100.0f);
        RaiseColorChangedEvent();
      }
    }

    /// <summary>
    /// Hue stays in degrees and is copied without scaling.
    /// </summary>
    private void myHsbHueValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.HsbHue = (float)(float)myHsbHueValue.Value;
        RaiseColorChangedEvent();
      }
    }

    private void myHsbSaturationValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.HsbSaturation = (float)((float)myHsbSaturationValue.Value / 100.0f);
        RaiseColorChangedEvent();
      }
    }

    private void myHsbBrightnessValue_ValueChanged(object sender, System.EventArgs e)
    {
      if (! mySuspendUpdates) {
        myColor.HsbBrightness = (float)(((float)myHsbBrightnessValue.Value / 100.0f));
        RaiseColorChangedEvent();
      }
    }

    private void myHslHueValue_ValueChanged(object sender, EventArgs e)
    {
      if (!mySuspendUpdates) {
        myColor.HslHue = (float)myHslHueValue.Value;
        RaiseColorChangedEvent();
      }
    }

    private void myHslSaturationValue_ValueChanged(object sender, EventArgs e)
    {
      if (!mySuspendUpdates) {
        myColor.HslSaturation = (float)(float)myHslSaturationValue.Value / 100.0f;
        RaiseColorChangedEvent();
      }
    }

    private void myHslLuminanceValue_ValueChanged(object sender, EventArgs e)
    {
      if (!mySuspendUpdates) {
        myColor.HslLuminance = (float)(((float)myHslLuminanceValue.Value / 100.0f));
        RaiseColorChangedEvent();
      }
    }

    private void myRgbDynamic_CheckedChanged(object sender, System.EventArgs e)
    {
      myRgbRedSlider.Dynamic = myRgbDynamic.Checked;
      myRgbGreenSlider.Dynamic = myRgbDynamic.Checked;
      myRgbBlueSlider.Dynamic = myRgbDynamic.Checked;
    }

    private void myCmyDynamic_CheckedChanged(object sender, System.EventArgs e)
    {
      myCmyCyanSlider.Dynamic = myCmyDynamic.Checked;
      myCmyMagentaSlider.Dynamic = myCmyDynamic.Checked;
      myCmyYellowSlider.Dynamic = myCmyDynamic.Checked;
    }

    private void myCmykDynamic_CheckedChanged(object sender, System.EventArgs e)
    {
      myCmykCyanSlider.Dynamic = myCmykDynamic.Checked;
      myCmykMagentaSlider.Dynamic = myCmykDynamic.Checked;
      myCmykYellowSlider.Dynamic = myCmykDynamic.Checked;
      myCmykKeySlider.Dynamic = myCmykDynamic.Checked;
    }

    /// <summary>
    /// Only the brightness slider is affected; the HSB wheel keeps the Dynamic setting it was given
    /// in InitializeComponent.
    /// </summary>
    private void myHsbDynamic_CheckedChanged(object sender, System.EventArgs e)
    {
      myHsbBrightnessSlider.Dynamic = myHsbDynamic.Checked;
    }

    private void myHslDynamic_CheckedChanged(object sender, EventArgs e)
    {
      myHslLuminanceSlider.Dynamic = myHslDynamic.Checked;
    }

    /// <summary>
    /// Cleans the typed text to at most six lowercase hex digits and applies it as an RGB color
    /// once exactly six remain; shorter text is kept for further typing without changing the color.
    /// For example "#FF8000" becomes "ff8000", giving 255, 128 and 0, which SetRgb receives as 1.0,
    /// about 0.502 and 0.
    /// </summary>
    private void myRgbHexTextbox_TextChanged(object sender, System.EventArgs e)
    {
      string hexValue = myRgbHexTextbox.Text;
      hexValue = hexValue.ToLower();
      string valids = "abcdef1234567890";
      // Walks backward so that removing a character never shifts the indexes still to be checked.
      for (int j = hexValue.Length - 1; j >= 0; j--)
      {
        if(valids.IndexOf(hexValue.Substring(j, 1)) < 0)
        {
          hexValue = hexValue.Remove(j, 1);
        }
      }
      // Digits beyond six are dropped from the end, so "ff80001" keeps "ff8000".
      if(hexValue.Length > 6)
      {
        hexValue = hexValue.Remove(6, hexValue.Length - 6);
      }
      if(hexValue.Length == 6)
      {
        float r = int.Parse(hexValue.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        float g = int.Parse(hexValue.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        float b = int.Parse(hexValue.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

        myColor.SetRgb(r / 255.0f, g / 255.0f, b / 255.0f);
        RaiseColorChangedEvent();
      }
      // Writing Text fires this handler again, and that second pass finds the text already clean,
      // so it does not rewrite it. The caret is clamped because the cleaned text can be shorter
      // than the position where the caret stood.
      if (myRgbHexTextbox.Text != hexValue)
      {
        int caret = myRgbHexTextbox.SelectionStart;
        myRgbHexTextbox.Text = hexValue;
        myRgbHexTextbox.SelectionStart = Math.Min(caret, hexValue.Length);
      }
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Each tab has its own sliders, spinners and Dynamic check box, and UpdateControls feeds all
    /// of them from the one myColor.
    /// </summary>
    private GoColorSlider myHsbBrightnessSlider;
    private GoHsbColorWheel myHsbWheel;
    private GoColorSlider myRgbRedSlider;
    private GoColorSlider myRgbGreenSlider;
    private GoColorSlider myRgbBlueSlider;
    private GoColorSlider myCmykCyanSlider;
    private GoColorSlider myCmykMagentaSlider;
    private GoColorSlider myCmykYellowSlider;
    private GoColorSlider myCmyCyanSlider;
    private GoColorSlider myCmyMagentaSlider;
    private GoColorSlider myCmyYellowSlider;
    private GoColorSlider myCmykKeySlider;
    private System.Windows.Forms.NumericUpDown myRgbBlueValue;
    private System.Windows.Forms.NumericUpDown myRgbGreenValue;
    private System.Windows.Forms.NumericUpDown myRgbRedValue;
    private System.Windows.Forms.NumericUpDown myHsbBrightnessValue;
    private System.Windows.Forms.NumericUpDown myHsbSaturationValue;
    private System.Windows.Forms.NumericUpDown myHsbHueValue;
    private System.Windows.Forms.NumericUpDown myCmykKeyValue;
    private System.Windows.Forms.NumericUpDown myCmykYellowValue;
    private System.Windows.Forms.NumericUpDown myCmykMagentaValue;
    private System.Windows.Forms.NumericUpDown myCmykCyanValue;
    private System.Windows.Forms.NumericUpDown myHslLuminanceValue;
    private System.Windows.Forms.NumericUpDown myCmyYellowValue;
    private System.Windows.Forms.NumericUpDown myCmyMagentaValue;
    private System.Windows.Forms.NumericUpDown myCmyCyanValue;
    private System.Windows.Forms.NumericUpDown myHslHueValue;
    private System.Windows.Forms.NumericUpDown myHslSaturationValue;
    private System.Windows.Forms.TabControl myTabControl;
    private System.Windows.Forms.TabPage myRgbTab;
    private System.Windows.Forms.TabPage myCmyTab;
    private System.Windows.Forms.TabPage myCmykTab;
    private System.Windows.Forms.TabPage myHsbTab;
    private System.Windows.Forms.TabPage myHslTab;
    private System.Windows.Forms.Panel myHsbPanel;
    private System.Windows.Forms.Panel myRgbPanel;
    private System.Windows.Forms.Panel myCmykPanel;
    private GoColorSlider myHslLuminanceSlider;
    private GoHslColorWheel myHslWheel;
    private System.Windows.Forms.CheckBox myRgbDynamic;
    private System.Windows.Forms.CheckBox myCmyDynamic;
    private System.Windows.Forms.CheckBox myCmykDynamic;
    private System.Windows.Forms.CheckBox myHsbDynamic;
    private System.Windows.Forms.CheckBox myHslDynamic;
    private System.Windows.Forms.Label myRgbHexLabel;
    private System.Windows.Forms.TextBox myRgbHexTextbox;

    /// <summary>
    /// Builds the five tabs and wires every spinner, slider, wheel, check box and the hex box to
    /// the handlers above. The CMY and CMYK spinners start at 100, matching their sliders' 1.0, and
    /// HSL luminance starts at 50, matching 0.5. Spinners given no Maximum keep the NumericUpDown
    /// default of 100.
    /// </summary>
    private void InitializeComponent()
    {
      this.myHsbPanel = new System.Windows.Forms.Panel();
      this.myHsbDynamic = new System.Windows.Forms.CheckBox();
      this.myHsbHueValue = new System.Windows.Forms.NumericUpDown();
      this.myHsbSaturationValue = new System.Windows.Forms.NumericUpDown();
      this.myHsbBrightnessValue = new System.Windows.Forms.NumericUpDown();
      this.myTabControl = new System.Windows.Forms.TabControl();
      this.myRgbTab = new System.Windows.Forms.TabPage();
      this.myRgbPanel = new System.Windows.Forms.Panel();
      this.myRgbHexTextbox = new System.Windows.Forms.TextBox();
      this.myRgbHexLabel = new System.Windows.Forms.Label();
      this.myRgbDynamic = new System.Windows.Forms.CheckBox();
      this.myRgbRedValue = new System.Windows.Forms.NumericUpDown();
      this.myRgbGreenValue = new System.Windows.Forms.NumericUpDown();
      this.myRgbBlueValue = new System.Windows.Forms.NumericUpDown();
      this.myCmyTab = new System.Windows.Forms.TabPage();
      this.myCmyDynamic = new System.Windows.Forms.CheckBox();
      this.myCmyCyanValue = new System.Windows.Forms.NumericUpDown();
      this.myCmyMagentaValue = new System.Windows.Forms.NumericUpDown();
      this.myCmyYellowValue = new System.Windows.Forms.NumericUpDown();
      this.myCmykTab = new System.Windows.Forms.TabPage();
      this.myCmykPanel = new System.Windows.Forms.Panel();
      this.myCmykDynamic = new System.Windows.Forms.CheckBox();
      this.myCmykCyanValue = new System.Windows.Forms.NumericUpDown();
      this.myCmykMagentaValue = new System.Windows.Forms.NumericUpDown();
      this.myCmykYellowValue = new System.Windows.Forms.NumericUpDown();
      this.myCmykKeyValue = new System.Windows.Forms.NumericUpDown();
      this.myHsbTab = new System.Windows.Forms.TabPage();
      this.myHslTab = new System.Windows.Forms.TabPage();
      this.myHslDynamic = new System.Windows.Forms.CheckBox();
      this.myHslHueValue = new System.Windows.Forms.NumericUpDown();
      this.myHslSaturationValue = new System.Windows.Forms.NumericUpDown();
      this.myHslLuminanceValue = new System.Windows.Forms.NumericUpDown();

      this.myRgbRedSlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myRgbGreenSlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myRgbBlueSlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myCmyCyanSlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myCmyMagentaSlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myCmyYellowSlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myCmykCyanSlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myCmykMagentaSlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myCmykYellowSlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myCmykKeySlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myHsbBrightnessSlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myHsbWheel = new Northwoods.Go.Draw.GoHsbColorWheel();
      this.myHslLuminanceSlider = new Northwoods.Go.Draw.GoColorSlider();
      this.myHslWheel = new Northwoods.Go.Draw.GoHslColorWheel();

      this.myHsbPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.myHsbHueValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myHsbSaturationValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myHsbBrightnessValue)).BeginInit();
      this.myTabControl.SuspendLayout();
      this.myRgbTab.SuspendLayout();
      this.myRgbPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.myRgbRedValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myRgbGreenValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myRgbBlueValue)).BeginInit();
      this.myCmyTab.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.myCmyCyanValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myCmyMagentaValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myCmyYellowValue)).BeginInit();
      this.myCmykTab.SuspendLayout();
      this.myCmykPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.myCmykCyanValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myCmykMagentaValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myCmykYellowValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myCmykKeyValue)).BeginInit();
      this.myHsbTab.SuspendLayout();
      this.myHslTab.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.myHslHueValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myHslSaturationValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myHslLuminanceValue)).BeginInit();

      this.SuspendLayout();
      // 
      // myHsbPanel
      // 
      this.myHsbPanel.Controls.Add(this.myHsbBrightnessSlider);
      this.myHsbPanel.Controls.Add(this.myHsbDynamic);
      this.myHsbPanel.Controls.Add(this.myHsbWheel);
      this.myHsbPanel.Controls.Add(this.myHsbHueValue);
      this.myHsbPanel.Controls.Add(this.myHsbSaturationValue);
      this.myHsbPanel.Controls.Add(this.myHsbBrightnessValue);
      this.myHsbPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.myHsbPanel.Location = new System.Drawing.Point(0, 0);
      this.myHsbPanel.Name = "myHsbPanel";
      this.myHsbPanel.Size = new System.Drawing.Size(248, 166);
      this.myHsbPanel.TabIndex = 32;
      // 
      // myHsbDynamic
      // 
      this.myHsbDynamic.Location = new System.Drawing.Point(160, 136);
      this.myHsbDynamic.Name = "myHsbDynamic";
      this.myHsbDynamic.Size = new System.Drawing.Size(72, 24);
      this.myHsbDynamic.TabIndex = 5;
      this.myHsbDynamic.Text = "Dynamic";
      this.myHsbDynamic.CheckedChanged += new System.EventHandler(this.myHsbDynamic_CheckedChanged);
      // 
      // myHsbHueValue
      // 
      this.myHsbHueValue.Location = new System.Drawing.Point(168, 8);
      this.myHsbHueValue.Maximum = new decimal(new int[] {360, 0, 0, 0});
      this.myHsbHueValue.Name = "myHsbHueValue";
      this.myHsbHueValue.Size = new System.Drawing.Size(52, 20);
      this.myHsbHueValue.TabIndex = 1;
      this.myHsbHueValue.ValueChanged += new System.EventHandler(this.myHsbHueValue_ValueChanged);
      // 
      // myHsbSaturationValue
      // 
      this.myHsbSaturationValue.Location = new System.Drawing.Point(168, 32);
      this.myHsbSaturationValue.Name = "myHsbSaturationValue";
      this.myHsbSaturationValue.Size = new System.Drawing.Size(52, 20);
      this.myHsbSaturationValue.TabIndex = 2;
      this.myHsbSaturationValue.ValueChanged += new System.EventHandler(this.myHsbSaturationValue_ValueChanged);
      // 
      // myHsbBrightnessValue
      // 
      this.myHsbBrightnessValue.Location = new System.Drawing.Point(168, 112);
      this.myHsbBrightnessValue.Name = "myHsbBrightnessValue";
      this.myHsbBrightnessValue.Size = new System.Drawing.Size(52, 20);
      this.myHsbBrightnessValue.TabIndex = 3;
      this.myHsbBrightnessValue.ValueChanged += new System.EventHandler(this.myHsbBrightnessValue_ValueChanged);
      // 
      // myTabControl
      // 
      this.myTabControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
      this.myTabControl.Controls.Add(this.myRgbTab);
      this.myTabControl.Controls.Add(this.myCmyTab);
      this.myTabControl.Controls.Add(this.myCmykTab);
      this.myTabControl.Controls.Add(this.myHsbTab);
      this.myTabControl.Controls.Add(this.myHslTab);
      this.myTabControl.Location = new System.Drawing.Point(0, 0);
      this.myTabControl.Name = "myTabControl";
      this.myTabControl.SelectedIndex = 0;
      this.myTabControl.Size = new System.Drawing.Size(256, 192);
      this.myTabControl.TabIndex = 0;
      // 
      // myRgbTab
      // 
      this.myRgbTab.Controls.Add(this.myRgbPanel);
      this.myRgbTab.Location = new System.Drawing.Point(4, 22);
      this.myRgbTab.Name = "myRgbTab";
      this.myRgbTab.Size = new System.Drawing.Size(248, 166);
      this.myRgbTab.TabIndex = 0;
      this.myRgbTab.Text = "RGB";
      this.myRgbTab.ToolTipText = "Red, Green, Blue";
      // 
      // myRgbPanel
      //
      this.myRgbPanel.Controls.Add(this.myRgbHexTextbox);
      this.myRgbPanel.Controls.Add(this.myRgbHexLabel);
      this.myRgbPanel.Controls.Add(this.myRgbDynamic);
      this.myRgbPanel.Controls.Add(this.myRgbRedSlider);
      this.myRgbPanel.Controls.Add(this.myRgbGreenSlider);
      this.myRgbPanel.Controls.Add(this.myRgbBlueSlider);
      this.myRgbPanel.Controls.Add(this.myRgbRedValue);
      this.myRgbPanel.Controls.Add(this.myRgbGreenValue);
      this.myRgbPanel.Controls.Add(this.myRgbBlueValue);
      this.myRgbPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.myRgbPanel.Location = new System.Drawing.Point(0, 0);
      this.myRgbPanel.Name = "myRgbPanel";
      this.myRgbPanel.Size = new System.Drawing.Size(248, 166);
      this.myRgbPanel.TabIndex = 0;
      // 
      // myRgbHexTextbox
      // 
      this.myRgbHexTextbox.Location = new System.Drawing.Point(192, 108);
      this.myRgbHexTextbox.Name = "myRgbHexTextbox";
      this.myRgbHexTextbox.Size = new System.Drawing.Size(52, 20);
      this.myRgbHexTextbox.TabIndex = 8;
      this.myRgbHexTextbox.TextChanged += new System.EventHandler(this.myRgbHexTextbox_TextChanged);
      // 
      // myRgbHexLabel
      // 
      this.myRgbHexLabel.AutoSize = true;
      this.myRgbHexLabel.Location = new System.Drawing.Point(150, 111);
      this.myRgbHexLabel.Name = "myRgbHexLabel";
      this.myRgbHexLabel.Size = new System.Drawing.Size(45, 13);
      this.myRgbHexLabel.TabIndex = 7;
      this.myRgbHexLabel.Text = "HEX:  #";
      // 
      // myRgbDynamic
      // 
      this.myRgbDynamic.Location = new System.Drawing.Point(8, 136);
      this.myRgbDynamic.Name = "myRgbDynamic";
      this.myRgbDynamic.Size = new System.Drawing.Size(80, 24);
      this.myRgbDynamic.TabIndex = 6;
      this.myRgbDynamic.Text = "Dynamic";
      this.myRgbDynamic.CheckedChanged += new System.EventHandler(this.myRgbDynamic_CheckedChanged);
      // 
      // myRgbRedValue
      // 
      this.myRgbRedValue.Location = new System.Drawing.Point(192, 8);
      this.myRgbRedValue.Maximum = new decimal(new int[] {255, 0, 0, 0});
      this.myRgbRedValue.Name = "myRgbRedValue";
      this.myRgbRedValue.Size = new System.Drawing.Size(52, 20);
      this.myRgbRedValue.TabIndex = 1;
      this.myRgbRedValue.ValueChanged += new System.EventHandler(this.myRgbRedValue_ValueChanged);
      // 
      // myRgbGreenValue
      // 
      this.myRgbGreenValue.Location = new System.Drawing.Point(192, 40);
      this.myRgbGreenValue.Maximum = new decimal(new int[] {255, 0, 0, 0});
      this.myRgbGreenValue.Name = "myRgbGreenValue";
      this.myRgbGreenValue.Size = new System.Drawing.Size(52, 20);
      this.myRgbGreenValue.TabIndex = 3;
      this.myRgbGreenValue.ValueChanged += new System.EventHandler(this.myRgbGreenValue_ValueChanged);
      // 
      // myRgbBlueValue
      // 
      this.myRgbBlueValue.Location = new System.Drawing.Point(192, 72);
      this.myRgbBlueValue.Maximum = new decimal(new int[] {255, 0, 0, 0});
      this.myRgbBlueValue.Name = "myRgbBlueValue";
      this.myRgbBlueValue.Size = new System.Drawing.Size(52, 20);
      this.myRgbBlueValue.TabIndex = 5;
      this.myRgbBlueValue.ValueChanged += new System.EventHandler(this.myRgbBlueValue_ValueChanged);
      // 
      // myCmyTab
      // 
      this.myCmyTab.Controls.Add(this.myCmyDynamic);
      this.myCmyTab.Controls.Add(this.myCmyCyanValue);
      this.myCmyTab.Controls.Add(this.myCmyMagentaValue);
      this.myCmyTab.Controls.Add(this.myCmyYellowValue);
      this.myCmyTab.Controls.Add(this.myCmyCyanSlider);
      this.myCmyTab.Controls.Add(this.myCmyMagentaSlider);
      this.myCmyTab.Controls.Add(this.myCmyYellowSlider);
      this.myCmyTab.Location = new System.Drawing.Point(4, 22);
      this.myCmyTab.Name = "myCmyTab";
      this.myCmyTab.Size = new System.Drawing.Size(248, 166);
      this.myCmyTab.TabIndex = 4;
      this.myCmyTab.Text = "CMY";
      this.myCmyTab.ToolTipText = "Cyan, Magenta, Yellow";
      // 
      // myCmyDynamic
      // 
      this.myCmyDynamic.Location = new System.Drawing.Point(8, 136);
      this.myCmyDynamic.Name = "myCmyDynamic";
      this.myCmyDynamic.Size = new System.Drawing.Size(80, 24);
      this.myCmyDynamic.TabIndex = 6;
      this.myCmyDynamic.Text = "Dynamic";
      this.myCmyDynamic.CheckedChanged += new System.EventHandler(this.myCmyDynamic_CheckedChanged);
      // 
      // myCmyCyanValue
      // 
      this.myCmyCyanValue.Location = new System.Drawing.Point(192, 8);
      this.myCmyCyanValue.Name = "myCmyCyanValue";
      this.myCmyCyanValue.Size = new System.Drawing.Size(52, 20);
      this.myCmyCyanValue.TabIndex = 1;
      this.myCmyCyanValue.Value = new decimal(new int[] {100, 0, 0, 0});
      this.myCmyCyanValue.ValueChanged += new System.EventHandler(this.myCmyCyanValue_ValueChanged);
      // 
      // myCmyMagentaValue
      // 
      this.myCmyMagentaValue.Location = new System.Drawing.Point(192, 40);
      this.myCmyMagentaValue.Name = "myCmyMagentaValue";
      this.myCmyMagentaValue.Size = new System.Drawing.Size(52, 20);
      this.myCmyMagentaValue.TabIndex = 3;
      this.myCmyMagentaValue.Value = new decimal(new int[] {100, 0, 0, 0});
      this.myCmyMagentaValue.ValueChanged += new System.EventHandler(this.myCmyMagentaValue_ValueChanged);
      // 
      // myCmyYellowValue
      // 
      this.myCmyYellowValue.Location = new System.Drawing.Point(192, 72);
      this.myCmyYellowValue.Name = "myCmyYellowValue";
      this.myCmyYellowValue.Size = new System.Drawing.Size(52, 20);
      this.myCmyYellowValue.TabIndex = 5;
      this.myCmyYellowValue.Value = new decimal(new int[] {100, 0, 0, 0});
      this.myCmyYellowValue.ValueChanged += new System.EventHandler(this.myCmyYellowValue_ValueChanged);
      // 
      // myCmykTab
      // 
      this.myCmykTab.Controls.Add(this.myCmykPanel);
      this.myCmykTab.Location = new System.Drawing.Point(4, 22);
      this.myCmykTab.Name = "myCmykTab";
      this.myCmykTab.Size = new System.Drawing.Size(248, 166);
      this.myCmykTab.TabIndex = 2;
      this.myCmykTab.Text = "CMYK";
      this.myCmykTab.ToolTipText = "Cyan, Magenta, Yellow, Key";
      this.myCmykTab.Visible = false;
      // 
      // myCmykPanel
      // 
      this.myCmykPanel.Controls.Add(this.myCmykDynamic);
      this.myCmykPanel.Controls.Add(this.myCmykCyanSlider);
      this.myCmykPanel.Controls.Add(this.myCmykMagentaSlider);
      this.myCmykPanel.Controls.Add(this.myCmykYellowSlider);
      this.myCmykPanel.Controls.Add(this.myCmykKeySlider);
      this.myCmykPanel.Controls.Add(this.myCmykCyanValue);
      this.myCmykPanel.Controls.Add(this.myCmykMagentaValue);
      this.myCmykPanel.Controls.Add(this.myCmykYellowValue);
      this.myCmykPanel.Controls.Add(this.myCmykKeyValue);
      this.myCmykPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.myCmykPanel.Location = new System.Drawing.Point(0, 0);
      this.myCmykPanel.Name = "myCmykPanel";
      this.myCmykPanel.Size = new System.Drawing.Size(248, 166);
      this.myCmykPanel.TabIndex = 0;
      // 
      // myCmykDynamic
      // 
      this.myCmykDynamic.Location = new System.Drawing.Point(8, 136);
      this.myCmykDynamic.Name = "myCmykDynamic";
      this.myCmykDynamic.Size = new System.Drawing.Size(80, 24);
      this.myCmykDynamic.TabIndex = 8;
      this.myCmykDynamic.Text = "Dynamic";
      this.myCmykDynamic.CheckedChanged += new System.EventHandler(this.myCmykDynamic_CheckedChanged);
      // 
      // myCmykCyanValue
      // 
      this.myCmykCyanValue.Location = new System.Drawing.Point(192, 8);
      this.myCmykCyanValue.Name = "myCmykCyanValue";
      this.myCmykCyanValue.Size = new System.Drawing.Size(52, 20);
      this.myCmykCyanValue.TabIndex = 1;
      this.myCmykCyanValue.Value = new decimal(new int[] {100, 0, 0, 0});
      this.myCmykCyanValue.ValueChanged += new System.EventHandler(this.myCmykCyanValue_ValueChanged);
      // 
      // myCmykMagentaValue
      // 
      this.myCmykMagentaValue.Location = new System.Drawing.Point(192, 40);
      this.myCmykMagentaValue.Name = "myCmykMagentaValue";
      this.myCmykMagentaValue.Size = new System.Drawing.Size(52, 20);
      this.myCmykMagentaValue.TabIndex = 3;
      this.myCmykMagentaValue.Value = new decimal(new int[] {100, 0, 0, 0});
      this.myCmykMagentaValue.ValueChanged += new System.EventHandler(this.myCmykMagentaValue_ValueChanged);
      // 
      // myCmykYellowValue
      // 
      this.myCmykYellowValue.Location = new System.Drawing.Point(192, 72);
      this.myCmykYellowValue.Name = "myCmykYellowValue";
      this.myCmykYellowValue.Size = new System.Drawing.Size(52, 20);
      this.myCmykYellowValue.TabIndex = 5;
      this.myCmykYellowValue.Value = new decimal(new int[] {100, 0, 0, 0});
      this.myCmykYellowValue.ValueChanged += new System.EventHandler(this.myCmykYellowValue_ValueChanged);
      // 
      // myCmykKeyValue
      // 
      this.myCmykKeyValue.Location = new System.Drawing.Point(192, 104);
      this.myCmykKeyValue.Name = "myCmykKeyValue";
      this.myCmykKeyValue.Size = new System.Drawing.Size(52, 20);
      this.myCmykKeyValue.TabIndex = 7;
      this.myCmykKeyValue.ValueChanged += new System.EventHandler(this.myCmykKeyValue_ValueChanged);
      // 
      // myHsbTab
      // 
      this.myHsbTab.Controls.Add(this.myHsbPanel);
      this.myHsbTab.Location = new System.Drawing.Point(4, 22);
      this.myHsbTab.Name = "myHsbTab";
      this.myHsbTab.Size = new System.Drawing.Size(248, 166);
      this.myHsbTab.TabIndex = 1;
      this.myHsbTab.Text = "HSB";
      this.myHsbTab.ToolTipText = "Hue, Saturation, Brightness";
      this.myHsbTab.Visible = false;
      // 
      // myHslTab
      // 
      this.myHslTab.Controls.Add(this.myHslLuminanceSlider);
      this.myHslTab.Controls.Add(this.myHslDynamic);
      this.myHslTab.Controls.Add(this.myHslHueValue);
      this.myHslTab.Controls.Add(this.myHslSaturationValue);
      this.myHslTab.Controls.Add(this.myHslLuminanceValue);
      this.myHslTab.Controls.Add(this.myHslWheel);
      this.myHslTab.Location = new System.Drawing.Point(4, 22);
      this.myHslTab.Name = "myHslTab";
      this.myHslTab.Size = new System.Drawing.Size(248, 166);
      this.myHslTab.TabIndex = 3;
      this.myHslTab.Text = "HSL";
      this.myHslTab.ToolTipText = "Hue, Saturation, Luminance";
      // 
      // myHslDynamic
      // 
      this.myHslDynamic.Location = new System.Drawing.Point(160, 136);
      this.myHslDynamic.Name = "myHslDynamic";
      this.myHslDynamic.Size = new System.Drawing.Size(72, 24);
      this.myHslDynamic.TabIndex = 5;
      this.myHslDynamic.Text = "Dynamic";
      this.myHslDynamic.CheckedChanged += new System.EventHandler(this.myHslDynamic_CheckedChanged);
      // 
      // myHslHueValue
      // 
      this.myHslHueValue.Location = new System.Drawing.Point(168, 8);
      this.myHslHueValue.Maximum = new decimal(new int[] {360, 0, 0, 0});
      this.myHslHueValue.Name = "myHslHueValue";
      this.myHslHueValue.Size = new System.Drawing.Size(52, 20);
      this.myHslHueValue.TabIndex = 1;
      this.myHslHueValue.ValueChanged += new System.EventHandler(this.myHslHueValue_ValueChanged);
      // 
      // myHslSaturationValue
      // 
      this.myHslSaturationValue.Location = new System.Drawing.Point(168, 32);
      this.myHslSaturationValue.Name = "myHslSaturationValue";
      this.myHslSaturationValue.Size = new System.Drawing.Size(52, 20);
      this.myHslSaturationValue.TabIndex = 2;
      this.myHslSaturationValue.ValueChanged += new System.EventHandler(this.myHslSaturationValue_ValueChanged);
      // 
      // myHslLuminanceValue
      // 
      this.myHslLuminanceValue.Location = new System.Drawing.Point(168, 112);
      this.myHslLuminanceValue.Name = "myHslLuminanceValue";
      this.myHslLuminanceValue.Size = new System.Drawing.Size(52, 20);
      this.myHslLuminanceValue.TabIndex = 3;
      this.myHslLuminanceValue.Value = new decimal(new int[] {50, 0, 0, 0});
      this.myHslLuminanceValue.ValueChanged += new System.EventHandler(this.myHslLuminanceValue_ValueChanged);
      //
      // myRgbRedSlider
      //
      this.myRgbRedSlider.ColorComponent = GoColorComponent.RgbRed;
      this.myRgbRedSlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myRgbRedSlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myRgbRedSlider.Dynamic = false;
      this.myRgbRedSlider.Location = new System.Drawing.Point(8, 8);
      this.myRgbRedSlider.Name = "myRgbRedSlider";
      this.myRgbRedSlider.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.myRgbRedSlider.Reversed = false;
      this.myRgbRedSlider.Size = new System.Drawing.Size(176, 20);
      this.myRgbRedSlider.TabIndex = 0;
      this.myRgbRedSlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myRgbRedSlider.Value = 0.0f;
      this.myRgbRedSlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myRgbGreenSlider
      //
      this.myRgbGreenSlider.ColorComponent = GoColorComponent.RgbGreen;
      this.myRgbGreenSlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myRgbGreenSlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myRgbGreenSlider.Dynamic = false;
      this.myRgbGreenSlider.Location = new System.Drawing.Point(8, 40);
      this.myRgbGreenSlider.Name = "myRgbGreenSlider";
      this.myRgbGreenSlider.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.myRgbGreenSlider.Reversed = false;
      this.myRgbGreenSlider.Size = new System.Drawing.Size(176, 20);
      this.myRgbGreenSlider.TabIndex = 2;
      this.myRgbGreenSlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myRgbGreenSlider.Value = 0.0f;
      this.myRgbGreenSlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myRgbBlueSlider
      //
      this.myRgbBlueSlider.ColorComponent = GoColorComponent.RgbBlue;
      this.myRgbBlueSlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myRgbBlueSlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myRgbBlueSlider.Dynamic = false;
      this.myRgbBlueSlider.Location = new System.Drawing.Point(8, 72);
      this.myRgbBlueSlider.Name = "myRgbBlueSlider";
      this.myRgbBlueSlider.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.myRgbBlueSlider.Reversed = false;
      this.myRgbBlueSlider.Size = new System.Drawing.Size(176, 20);
      this.myRgbBlueSlider.TabIndex = 4;
      this.myRgbBlueSlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myRgbBlueSlider.Value = 0.0f;
      this.myRgbBlueSlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myCmyCyanSlider
      //
      this.myCmyCyanSlider.ColorComponent = GoColorComponent.CmyCyan;
      this.myCmyCyanSlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myCmyCyanSlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myCmyCyanSlider.Dynamic = false;
      this.myCmyCyanSlider.Location = new System.Drawing.Point(8, 8);
      this.myCmyCyanSlider.Name = "myCmyCyanSlider";
      this.myCmyCyanSlider.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.myCmyCyanSlider.Reversed = false;
      this.myCmyCyanSlider.Size = new System.Drawing.Size(176, 20);
      this.myCmyCyanSlider.TabIndex = 0;
      this.myCmyCyanSlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myCmyCyanSlider.Value = 1.0f;
      this.myCmyCyanSlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myCmyMagentaSlider
      //
      this.myCmyMagentaSlider.ColorComponent = GoColorComponent.CmyMagenta;
      this.myCmyMagentaSlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myCmyMagentaSlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myCmyMagentaSlider.Dynamic = false;
      this.myCmyMagentaSlider.Location = new System.Drawing.Point(8, 40);
      this.myCmyMagentaSlider.Name = "myCmyMagentaSlider";
      this.myCmyMagentaSlider.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.myCmyMagentaSlider.Reversed = false;
      this.myCmyMagentaSlider.Size = new System.Drawing.Size(176, 20);
      this.myCmyMagentaSlider.TabIndex = 2;
      this.myCmyMagentaSlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myCmyMagentaSlider.Value = 1.0f;
      this.myCmyMagentaSlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myCmyYellowSlider
      //
      this.myCmyYellowSlider.ColorComponent = GoColorComponent.CmyYellow;
      this.myCmyYellowSlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myCmyYellowSlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myCmyYellowSlider.Dynamic = false;
      this.myCmyYellowSlider.Location = new System.Drawing.Point(8, 72);
      this.myCmyYellowSlider.Name = "myCmyYellowSlider";
      this.myCmyYellowSlider.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.myCmyYellowSlider.Reversed = false;
      this.myCmyYellowSlider.Size = new System.Drawing.Size(176, 20);
      this.myCmyYellowSlider.TabIndex = 4;
      this.myCmyYellowSlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myCmyYellowSlider.Value = 1.0f;
      this.myCmyYellowSlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myCmykCyanSlider
      //
      this.myCmykCyanSlider.ColorComponent = GoColorComponent.CmykCyan;
      this.myCmykCyanSlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myCmykCyanSlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myCmykCyanSlider.Dynamic = false;
      this.myCmykCyanSlider.Location = new System.Drawing.Point(8, 8);
      this.myCmykCyanSlider.Name = "myCmykCyanSlider";
      this.myCmykCyanSlider.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.myCmykCyanSlider.Reversed = false;
      this.myCmykCyanSlider.Size = new System.Drawing.Size(176, 20);
      this.myCmykCyanSlider.TabIndex = 0;
      this.myCmykCyanSlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myCmykCyanSlider.Value = 1.0f;
      this.myCmykCyanSlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myCmykMagentaSlider
      //
      this.myCmykMagentaSlider.ColorComponent = GoColorComponent.CmykMagenta;
      this.myCmykMagentaSlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myCmykMagentaSlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myCmykMagentaSlider.Dynamic = false;
      this.myCmykMagentaSlider.Location = new System.Drawing.Point(8, 40);
      this.myCmykMagentaSlider.Name = "myCmykMagentaSlider";
      this.myCmykMagentaSlider.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.myCmykMagentaSlider.Reversed = false;
      this.myCmykMagentaSlider.Size = new System.Drawing.Size(176, 20);
      this.myCmykMagentaSlider.TabIndex = 2;
      this.myCmykMagentaSlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myCmykMagentaSlider.Value = 1.0f;
      this.myCmykMagentaSlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myCmykYellowSlider
      //
      this.myCmykYellowSlider.ColorComponent = GoColorComponent.CmykYellow;
      this.myCmykYellowSlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myCmykYellowSlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myCmykYellowSlider.Dynamic = false;
      this.myCmykYellowSlider.Location = new System.Drawing.Point(8, 72);
      this.myCmykYellowSlider.Name = "myCmykYellowSlider";
      this.myCmykYellowSlider.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.myCmykYellowSlider.Reversed = false;
      this.myCmykYellowSlider.Size = new System.Drawing.Size(176, 20);
      this.myCmykYellowSlider.TabIndex = 4;
      this.myCmykYellowSlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myCmykYellowSlider.Value = 1.0f;
      this.myCmykYellowSlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myCmykKeySlider
      //
      this.myCmykKeySlider.ColorComponent = GoColorComponent.CmykKey;
      this.myCmykKeySlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myCmykKeySlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myCmykKeySlider.Dynamic = false;
      this.myCmykKeySlider.Location = new System.Drawing.Point(8, 104);
      this.myCmykKeySlider.Name = "myCmykKeySlider";
      this.myCmykKeySlider.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.myCmykKeySlider.Reversed = false;
      this.myCmykKeySlider.Size = new System.Drawing.Size(176, 20);
      this.myCmykKeySlider.TabIndex = 6;
      this.myCmykKeySlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myCmykKeySlider.Value = 0.0f;
      this.myCmykKeySlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myHsbBrightnessSlider
      //
      this.myHsbBrightnessSlider.ColorComponent = GoColorComponent.HsbBrightness;
      this.myHsbBrightnessSlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myHsbBrightnessSlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myHsbBrightnessSlider.Dynamic = false;
      this.myHsbBrightnessSlider.Location = new System.Drawing.Point(224, 8);
      this.myHsbBrightnessSlider.Name = "myHsbBrightnessSlider";
      this.myHsbBrightnessSlider.Orientation = System.Windows.Forms.Orientation.Vertical;
      this.myHsbBrightnessSlider.Reversed = true;
      this.myHsbBrightnessSlider.Size = new System.Drawing.Size(20, 152);
      this.myHsbBrightnessSlider.TabIndex = 4;
      this.myHsbBrightnessSlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myHsbBrightnessSlider.Value = 1.0f;
      this.myHsbBrightnessSlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myHsbWheel
      //
      this.myHsbWheel.Brightness = 1.0f;
      this.myHsbWheel.CursorSize = new System.Drawing.Size(5, 5);
      this.myHsbWheel.Dynamic = false;
      this.myHsbWheel.Location = new System.Drawing.Point(8, 8);
      this.myHsbWheel.Name = "myHsbWheel";
      this.myHsbWheel.Size = new System.Drawing.Size(148, 152);
      this.myHsbWheel.TabIndex = 0;
      this.myHsbWheel.ColorChanged += new System.EventHandler(this.HsbWheel_ColorChanged);
      //
      // myHslLuminanceSlider
      //
      this.myHslLuminanceSlider.ColorComponent = GoColorComponent.HslLuminance;
      this.myHslLuminanceSlider.CursorColor = System.Drawing.SystemColors.WindowText;
      this.myHslLuminanceSlider.CursorSize = new System.Drawing.Size(9, 7);
      this.myHslLuminanceSlider.Dynamic = false;
      this.myHslLuminanceSlider.Location = new System.Drawing.Point(224, 8);
      this.myHslLuminanceSlider.Name = "myHslLuminanceSlider";
      this.myHslLuminanceSlider.Orientation = System.Windows.Forms.Orientation.Vertical;
      this.myHslLuminanceSlider.Reversed = true;
      this.myHslLuminanceSlider.Size = new System.Drawing.Size(20, 152);
      this.myHslLuminanceSlider.TabIndex = 4;
      this.myHslLuminanceSlider.TrackColor = System.Drawing.SystemColors.WindowText;
      this.myHslLuminanceSlider.Value = 0.5f;
      this.myHslLuminanceSlider.ColorChanged += new System.EventHandler(this.Slider_ColorChanged);
      //
      // myHslWheel
      //
      this.myHslWheel.CursorSize = new System.Drawing.Size(5, 5);
      this.myHslWheel.Dynamic = false;
      this.myHslWheel.Location = new System.Drawing.Point(8, 8);
      this.myHslWheel.Luminance = 0.5f;
      this.myHslWheel.Name = "myHslWheel";
      this.myHslWheel.Size = new System.Drawing.Size(148, 152);
      this.myHslWheel.TabIndex = 0;
      this.myHslWheel.ColorChanged += new System.EventHandler(this.HslWheel_ColorChanged);
      // 
      // GoColorModelPanel
      // 
      this.Controls.Add(this.myTabControl);
      this.Name = "GoColorModelPanel";
      this.Size = new System.Drawing.Size(256, 192);
      this.myHsbPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.myHsbHueValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myHsbSaturationValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myHsbBrightnessValue)).EndInit();
      this.myTabControl.ResumeLayout(false);
      this.myRgbTab.ResumeLayout(false);
      this.myRgbPanel.ResumeLayout(false);
      this.myRgbPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.myRgbRedValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myRgbGreenValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myRgbBlueValue)).EndInit();
      this.myCmyTab.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.myCmyCyanValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myCmyMagentaValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myCmyYellowValue)).EndInit();
      this.myCmykTab.ResumeLayout(false);
      this.myCmykPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.myCmykCyanValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myCmykMagentaValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myCmykYellowValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myCmykKeyValue)).EndInit();
      this.myHsbTab.ResumeLayout(false);
      this.myHslTab.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.myHslHueValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myHslSaturationValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myHslLuminanceValue)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// The single color shown by every tab. The spinner and hex handlers modify it in place, and
    /// the Color setter replaces it.
    /// </summary>
    private GoColor myColor;
    /// <summary>
    /// True only while UpdateControls is pushing values; every change handler checks it to avoid
    /// feedback.
    /// </summary>
    private bool mySuspendUpdates;

    /// <summary>
    /// Raised when any slider or wheel starts or finishes a mouse scroll, always with the panel as
    /// sender.
    /// </summary>
    public event System.EventHandler MouseScrollStart;
    public event System.EventHandler MouseScrollFinish;
  }
}
