/*
 * Holds one color as an alpha value plus matching float coordinates in five color models (RGB,
 * CMY, CMYK, HSB and HSL), and converts between them and System.Drawing.Color. RGB is the hub: a
 * write through any model's property or Set method stores the new values, derives RGB from them,
 * then derives each other model from RGB. Reads return stored fields and are never recomputed.
 * Static From and ColorFrom factories build a GoColor or a Color from any model. The Lighter,
 * Darker, Softer, Intenser and VeryLight properties return adjusted copies.
 */
using System;
using Color = System.Drawing.Color;
using KnownColor = System.Drawing.KnownColor;

namespace Northwoods.Go.Draw {

/// <summary>
/// A mutable value type: assigning or returning it copies every field, so the adjustment properties
/// work on a copy, and calling a Set method on a copy leaves the source unchanged. The default
/// instance has every field zero, which is transparent black with alpha 0.
/// </summary>
public struct GoColor {

  /// <summary>
  /// Opacity from 0 to 1. No color model depends on it, and no conversion reads or writes it.
  /// </summary>
  private float myAlpha;

  /// <summary>
  /// RGB channels, each 0 to 1. Every other model is derived from these three, and equality and
  /// hashing use only these and alpha.
  /// </summary>
  private float myRgbRed;
  private float myRgbGreen;
  private float myRgbBlue;

  /// <summary>
  /// CMY components, each the complement of one RGB channel (cyan = 1 - red).
  /// </summary>
  private float myCmyCyan;
  private float myCmyMagenta;
  private float myCmyYellow;

  /// <summary>
  /// CMYK components in 0..1. When derived from RGB, the key holds 1 - max(R,G,B) and the other
  /// three are scaled by what remains.
  /// </summary>
  private float myCmykCyan;
  private float myCmykMagenta;
  private float myCmykYellow;
  private float myCmykKey;

  /// <summary>
  /// HSB hue is in degrees 0..360, with saturation and brightness in 0..1. Brightness equals the
  /// largest RGB channel.
  /// </summary>
  private float myHsbHue;
  private float myHsbSat;
  private float myHsbBright;

  /// <summary>
  /// HSL hue is in degrees 0..360, with saturation and luminance in 0..1. Luminance is the mean of
  /// the largest and smallest RGB channel.
  /// </summary>
  private float myHslHue;
  private float myHslSat;
  private float myHslLum;

  /// <summary>
  /// Compares alpha and the three RGB channels only. Two colors built through different models
  /// therefore match whenever they reach the same RGB, even if their stored hues differ, as they
  /// can for a gray set through HSB or HSL.
  /// </summary>
  public override bool Equals(object obj) {
    if (!(obj is GoColor))
      return false;

    GoColor p = (GoColor)obj;
    return (myAlpha==p.myAlpha && myRgbRed==p.myRgbRed &&
            myRgbGreen==p.myRgbGreen && myRgbBlue==p.myRgbBlue);
  }

  /// <summary>
  /// XORs the hashes of the same four fields Equals compares, so equal colors hash alike.
  /// </summary>
  public override int GetHashCode() {
    return (myAlpha.GetHashCode() ^ myRgbRed.GetHashCode() ^
            myRgbGreen.GetHashCode() ^ myRgbBlue.GetHashCode());
  }

  public static bool operator==(GoColor lhs, GoColor rhs) {
    return (lhs.myAlpha==rhs.myAlpha && lhs.myRgbRed==rhs.myRgbRed &&
            lhs.myRgbGreen==rhs.myRgbGreen && lhs.myRgbBlue==rhs.myRgbBlue);
  }

  /// <summary>
  /// Exact negation of ==: true when any of the four compared fields differ.
  /// </summary>
  public static bool operator!=(GoColor lhs, GoColor rhs) {
    return (lhs.myAlpha!=rhs.myAlpha || lhs.myRgbRed!=rhs.myRgbRed ||
            lhs.myRgbGreen!=rhs.myRgbGreen || lhs.myRgbBlue!=rhs.myRgbBlue);
  }

  /// <summary>
  /// Returns the hex form, so alpha does not appear in the string.
  /// </summary>
  public override string ToString() {
    return ToHex();
  }

  /// <summary>
  /// Scales each channel to 0..255 with Math.Round, which rounds halves to even, then writes it in
  /// hex padded to two digits. RGB (1, 0.5, 0) gives 255, 128 (127.5 rounds to 128) and 0, so the
  /// result is "#FF8000".
  /// </summary>
  public string ToHex() {
    string r = Convert.ToString((byte)Math.Round(RgbRed*255), 16);
    string g = Convert.ToString((byte)Math.Round(RgbGreen*255), 16);
    string b = Convert.ToString((byte)Math.Round(RgbBlue*255), 16);
    // Convert.ToString in base 16 drops leading zeros and writes lowercase, so a channel of 10
    // comes out as "a" and needs the extra 0 here and the ToUpper below.
    if (r.Length<2) r = "0" + r;
    if (g.Length<2) g = "0" + g;
    if (b.Length<2) b = "0" + b;
    String str = "#" + r.ToUpper() + g.ToUpper() + b.ToUpper();
    return str;
  }

  /// <summary>
  /// True only for the all-zero default, transparent black. An opaque black has alpha 1 and is not
  /// empty.
  /// </summary>
  public bool IsEmpty { get { return (myAlpha==0 && myRgbRed==0 && myRgbBlue == 0 && myRgbGreen == 0); } }

  /// <summary>
  /// Returns a fresh default instance regardless of this one's values.
  /// </summary>
  public GoColor Empty { get { return new GoColor(); } }

  /// <summary>
  /// Returns a copy pushed toward a pale tint. Brightness moves halfway to 1 but never below 0.9,
  /// and saturation halves but never above 0.1, with hue kept. For brightness 0.4 and saturation
  /// 0.6 this gives max(0.7, 0.9) = 0.9 and min(0.3, 0.1) = 0.1.
  /// </summary>
  public GoColor VeryLight {
    get {
      GoColor newc = this;
      // Brightness is set before saturation. Each setter rebuilds RGB from the whole stored HSB
      // triple, so the second step already sees the new brightness.
      newc.HsbBrightness = Math.Max(1 - ((1 - HsbBrightness)/2), .9f);
      newc.HsbSaturation = Math.Min(HsbSaturation/2, .1f);
      return newc;
    }
  }

  /// <summary>
  /// Returns a copy with HSB brightness times 1.4, capped at 1, keeping hue and saturation. For
  /// example, 0.5 becomes 0.7, and 0.8 becomes 1.12, which is cut to 1. Black, with brightness 0,
  /// stays black.
  /// </summary>
  public GoColor Lighter {
    get {
      GoColor newc = this;
      float currbright = HsbBrightness;
      currbright = currbright*1.4f;
      if (currbright < 0) currbright = 0;
      else if (currbright > 1) currbright = 1;
      newc.HsbBrightness = currbright;
      return newc;
    }
  }

  /// <summary>
  /// Returns a copy with HSB brightness divided by 1.4, so 0.7 becomes 0.5. Darker after Lighter
  /// restores the brightness only when Lighter did not hit the cap at 1.
  /// </summary>
  public GoColor Darker {
    get {
      GoColor newc = this;
      float currbright = HsbBrightness;
      currbright = currbright/1.4f;
      if (currbright < 0) currbright = 0;
      else if (currbright > 1) currbright = 1;
      newc.HsbBrightness = currbright;
      return newc;
    }
  }

  /// <summary>
  /// Returns a copy with HSB saturation divided by 1.4, moving it toward gray while hue and
  /// brightness are kept. For example, 0.7 becomes 0.5.
  /// </summary>
  public GoColor Softer {
    get {
      GoColor newc = this;
      float currsat = HsbSaturation;
      currsat = currsat/1.4f;
      if (currsat < 0) currsat = 0;
      else if (currsat > 1) currsat = 1;
      newc.HsbSaturation = currsat;
      return newc;
    }
  }

  /// <summary>
  /// Returns a copy with HSB saturation times 1.4, capped at 1. A gray with saturation 0 stays
  /// gray, since 0 times 1.4 is 0.
  /// </summary>
  public GoColor Intenser {
    get {
      GoColor newc = this;
      float currsat = HsbSaturation;
      currsat = currsat*1.4f;
      if (currsat < 0) currsat = 0;
      else if (currsat > 1) currsat = 1;
      newc.HsbSaturation = currsat;
      return newc;
    }
  }

  /// <summary>
  /// Converts to and from a System.Drawing.Color with 0..255 channels. The getter rounds with
  /// Math.Round, whereas the static ColorFrom methods truncate, so 0.5 gives 128 here and 127
  /// there. The setter divides by 255 and goes through SetArgb, refreshing every model.
  /// </summary>
  public Color Color {
    get { return Color.FromArgb((int)Math.Round(Alpha*255), (int)Math.Round(RgbRed*255), (int)Math.Round(RgbGreen*255), (int)Math.Round(RgbBlue*255)); }
    set { SetArgb(value.A/255f, value.R/255f, value.G/255f, value.B/255f); }
  }

  /// <summary>
  /// Alpha writes are range-checked against 0..1 but change no other field.
  /// </summary>
  public float Alpha {
    get { return myAlpha; }
    set {
      if (myAlpha!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive");
        myAlpha = value;
      }
    }
  }

  /// <summary>
  /// Each RGB setter does nothing when the value is unchanged. Otherwise it checks the 0..1 range
  /// before storing, so an out-of-range value throws and leaves the color as it was, and then it
  /// refreshes CMY, CMYK, HSB and HSL from RGB. The green and blue setters below follow the same
  /// steps.
  /// </summary>
  public float RgbRed {
    get { return myRgbRed; }
    set {
      if (myRgbRed!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myRgbRed = value;
        UpdateCmyFromRgb();
        UpdateCmykFromRgb();
        UpdateHsbFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  public float RgbGreen {
    get { return myRgbGreen; }
    set {
      if (myRgbGreen!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myRgbGreen = value;
        UpdateCmyFromRgb();
        UpdateCmykFromRgb();
        UpdateHsbFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  public float RgbBlue {
    get { return myRgbBlue; }
    set {
      if (myRgbBlue!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myRgbBlue = value;
        UpdateCmyFromRgb();
        UpdateCmykFromRgb();
        UpdateHsbFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  /// <summary>
  /// Each HSB setter stores its component, rebuilds RGB from the stored HSB triple, then refreshes
  /// the other models from RGB. HSB itself is not re-derived, so a hue set on a gray stays in
  /// HsbHue although RGB cannot show it. Hue 360 is accepted and gives the same RGB as 0.
  /// </summary>
  public float HsbHue {
    get { return myHsbHue; }
    set {
      if (myHsbHue!=value) {
        if (value>360 || value<0)
          throw new ArgumentException("value must be between 0 and 360 inclusive.");
        myHsbHue = value;
        UpdateRgbFromHsb();
        UpdateCmyFromRgb();
        UpdateCmykFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  public float HsbSaturation {
    get { return myHsbSat; }
    set {
      if (myHsbSat!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myHsbSat = value;
        UpdateRgbFromHsb();
        UpdateCmyFromRgb();
        UpdateCmykFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  /// <summary>
  /// Brightness 0 yields black whatever hue and saturation hold.
  /// </summary>
  public float HsbBrightness {
    get { return myHsbBright; }
    set {
      if (myHsbBright!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myHsbBright = value;
        UpdateRgbFromHsb();
        UpdateCmyFromRgb();
        UpdateCmykFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  /// <summary>
  /// The HSL setters mirror the HSB ones: they store the component, rebuild RGB from the stored HSL
  /// triple, then refresh CMY, CMYK and HSB, leaving the HSL values as written.
  /// </summary>
  public float HslHue {
    get { return myHslHue; }
    set {
      if (myHslHue!=value) {
        if (value>360 || value<0)
          throw new ArgumentException("value must be between 0 and 360 inclusive.");
        myHslHue = value;
        UpdateRgbFromHsl();
        UpdateCmyFromRgb();
        UpdateCmykFromRgb();
        UpdateHsbFromRgb();
      }
    }
  }

  public float HslSaturation {
    get { return myHslSat; }
    set {
      if (myHslSat!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myHslSat = value;
        UpdateRgbFromHsl();
        UpdateCmyFromRgb();
        UpdateCmykFromRgb();
        UpdateHsbFromRgb();
      }
    }
  }

  /// <summary>
  /// Luminance 0 gives black and 1 gives white for any hue and saturation.
  /// </summary>
  public float HslLuminance {
    get { return myHslLum; }
    set {
      if (myHslLum!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myHslLum = value;
        UpdateRgbFromHsl();
        UpdateCmyFromRgb();
        UpdateCmykFromRgb();
        UpdateHsbFromRgb();
      }
    }
  }

  /// <summary>
  /// Each CMY setter turns the stored CMY triple back into RGB, then refreshes CMYK, HSB and HSL.
  /// Because CMY is the exact complement of RGB, the stored CMY stays consistent with it.
  /// </summary>
  public float CmyCyan {
    get { return myCmyCyan; }
    set {
      if (myCmyCyan!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myCmyCyan = value;
        UpdateRgbFromCmy();
        UpdateCmykFromRgb();
        UpdateHsbFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  public float CmyMagenta {
    get { return myCmyMagenta; }
    set {
      if (myCmyMagenta!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myCmyMagenta = value;
        UpdateRgbFromCmy();
        UpdateCmykFromRgb();
        UpdateHsbFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  public float CmyYellow {
    get { return myCmyYellow; }
    set {
      if (myCmyYellow!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myCmyYellow = value;
        UpdateRgbFromCmy();
        UpdateCmykFromRgb();
        UpdateHsbFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  /// <summary>
  /// Each CMYK setter rebuilds RGB from all four stored components and refreshes CMY, HSB and HSL,
  /// but keeps CMYK as written rather than re-deriving it. For example, cyan, magenta and yellow 1
  /// with key 0.5 give RGB (0, 0, 0), whose derived form would be key 1 with the others 0.
  /// </summary>
  public float CmykCyan {
    get { return myCmykCyan; }
    set {
      if (myCmykCyan!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myCmykCyan = value;
        UpdateRgbFromCmyk();
        UpdateCmyFromRgb();
        UpdateHsbFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  public float CmykMagenta {
    get { return myCmykMagenta; }
    set {
      if (myCmykMagenta!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myCmykMagenta = value;
        UpdateRgbFromCmyk();
        UpdateCmyFromRgb();
        UpdateHsbFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  public float CmykYellow {
    get { return myCmykYellow; }
    set {
      if (myCmykYellow!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myCmykYellow = value;
        UpdateRgbFromCmyk();
        UpdateCmyFromRgb();
        UpdateHsbFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  /// <summary>
  /// Key 1 yields black regardless of the other three, since every channel becomes 1 - c*0 - 1 = 0.
  /// </summary>
  public float CmykKey {
    get { return myCmykKey; }
    set {
      if (myCmykKey!=value) {
        if (value>1 || value<0)
          throw new ArgumentException("value must be between 0 and 1 inclusive.");
        myCmykKey = value;
        UpdateRgbFromCmyk();
        UpdateCmyFromRgb();
        UpdateHsbFromRgb();
        UpdateHslFromRgb();
      }
    }
  }

  /// <summary>
  /// Checks all four arguments before writing any field, so an invalid call throws
  /// ArgumentException and leaves the color unchanged. It then stores alpha and RGB and derives the
  /// other four models. Unlike the property setters, it recomputes even when nothing changed.
  /// </summary>
  public void SetArgb(float alpha, float red, float green, float blue) {
    if (alpha<0 || alpha>1 || red<0 || red>1 || green<0 || green>1 || blue<0 || blue>1)
      throw new ArgumentException("Invalid values.");
    myAlpha = alpha;
    myRgbRed = red;
    myRgbGreen = green;
    myRgbBlue = blue;
    UpdateCmyFromRgb();
    UpdateCmykFromRgb();
    UpdateHsbFromRgb();
    UpdateHslFromRgb();
  }

  /// <summary>
  /// Keeps the current alpha, which is 0 on a default instance, so SetRgb on new GoColor() gives a
  /// fully transparent color. FromRgb uses alpha 1 instead.
  /// </summary>
  public void SetRgb(float red, float green, float blue) {
    SetArgb(myAlpha, red, green, blue);
  }

  /// <summary>
  /// Validates like SetArgb, stores alpha and the HSB triple, builds RGB from it and refreshes CMY,
  /// CMYK and HSL. The stored hue stays as given even when zero saturation or brightness hides it
  /// in RGB.
  /// </summary>
  public void SetAhsb(float alpha, float hue, float saturation, float brightness) {
    if (alpha<0 || alpha>1 || hue<0 || hue>360 || saturation<0 || saturation>1 || brightness<0 || brightness>1)
      throw new ArgumentException("Invalid values.");
    myAlpha = alpha;
    myHsbHue = hue;
    myHsbSat = saturation;
    myHsbBright = brightness;
    UpdateRgbFromHsb();
    UpdateCmyFromRgb();
    UpdateCmykFromRgb();
    UpdateHslFromRgb();
  }

  /// <summary>
  /// Keeps the current alpha, as SetRgb does.
  /// </summary>
  public void SetHsb(float hue, float saturation, float brightness) {
    SetAhsb(myAlpha, hue, saturation, brightness);
  }

  /// <summary>
  /// Follows the same pattern as SetAhsb, with RGB built from HSL and HSB refreshed from RGB.
  /// </summary>
  public void SetAhsl(float alpha, float hue, float saturation, float luminance) {
    if (alpha<0 || alpha>1 || hue<0 || hue>360 || saturation<0 || saturation>1 || luminance<0 || luminance>1)
      throw new ArgumentException("Invalid values.");
    myAlpha = alpha;
    myHslHue = hue;
    myHslSat = saturation;
    myHslLum = luminance;
    UpdateRgbFromHsl();
    UpdateCmyFromRgb();
    UpdateCmykFromRgb();
    UpdateHsbFromRgb();
  }

  public void SetHsl(float hue, float saturation, float luminance) {
    SetAhsl(myAlpha, hue, saturation, luminance);
  }

  /// <summary>
  /// Stores the CMY triple, derives RGB as its complement, then derives CMYK, HSB and HSL from RGB.
  /// </summary>
  public void SetAcmy(float alpha, float cyan, float magenta, float yellow) {
    if (alpha<0 || alpha>1 || cyan<0 || cyan>1 || magenta<0 || magenta>1 || yellow<0 || yellow>1)
      throw new ArgumentException("Invalid values.");
    myAlpha = alpha;
    myCmyCyan = cyan;
    myCmyMagenta = magenta;
    myCmyYellow = yellow;
    UpdateRgbFromCmy();
    UpdateCmykFromRgb();
    UpdateHsbFromRgb();
    UpdateHslFromRgb();
  }

  public void SetCmy(float cyan, float magenta, float yellow) {
    SetAcmy(myAlpha, cyan, magenta, yellow);
  }

  /// <summary>
  /// Stores the four CMYK components as given, then derives RGB from them and CMY, HSB and HSL from
  /// that RGB.
  /// </summary>
  public void SetAcmyk(float alpha, float cyan, float magenta, float yellow, float key) {
    if (alpha<0 || alpha>1 || cyan<0 || cyan>1 || magenta<0 || magenta>1 || yellow<0 || yellow>1 || key<0 || key>1)
      throw new ArgumentException("Invalid values.");
    myAlpha = alpha;
    myCmykCyan = cyan;
    myCmykMagenta = magenta;
    myCmykYellow = yellow;
    myCmykKey = key;
    UpdateRgbFromCmyk();
    UpdateCmyFromRgb();
    UpdateHsbFromRgb();
    UpdateHslFromRgb();
  }

  public void SetCmyk(float cyan, float magenta, float yellow, float key) {
    SetAcmyk(myAlpha, cyan, magenta, yellow, key);
  }

  /// <summary>
  /// These four helpers write the RGB fields through out arguments. Each is the first step of a
  /// write through its model, and the callers then derive the remaining models from the new RGB.
  /// </summary>
  private void UpdateRgbFromHsb() {
    HsbToRgb(myHsbHue, myHsbSat, myHsbBright, out myRgbRed, out myRgbGreen, out myRgbBlue);
  }

  private void UpdateRgbFromHsl() {
    HslToRgb(myHslHue, myHslSat, myHslLum, out myRgbRed, out myRgbGreen, out myRgbBlue);
  }

  private void UpdateRgbFromCmy() {
    CmyToRgb(myCmyCyan, myCmyMagenta, myCmyYellow, out myRgbRed, out myRgbGreen, out myRgbBlue);
  }

  private void UpdateRgbFromCmyk() {
    CmykToRgb(myCmykCyan, myCmykMagenta, myCmykYellow, myCmykKey, out myRgbRed, out myRgbGreen, out myRgbBlue);
  }

  /// <summary>
  /// Brightness is the largest channel. Hue picks a 120-degree third by which channel is largest
  /// and offsets it by the difference of the other two divided by max - min. RGB (1, 0.5, 0) gives
  /// brightness 1, hue 60*(0.5/1) = 30 and saturation 1, while RGB (0, 1, 0.5) gives hue 60*0.5 +
  /// 120 = 150.
  /// </summary>
  private void UpdateHsbFromRgb() {
    myHsbBright = Math.Max(myRgbRed, Math.Max(myRgbGreen, myRgbBlue));
    float min = Math.Min(myRgbRed, Math.Min(myRgbGreen, myRgbBlue));
    // A gray has max equal to min and gets hue 0, which keeps the divisions by max - min from
    // dividing by zero. When red is largest but blue exceeds green, the raw angle is negative and
    // 360 is added, so RGB (1, 0, 0.5) gives -30 + 360 = 330.
    if (myHsbBright == min)
      myHsbHue = 0;
    else if (myHsbBright == myRgbRed)
      myHsbHue = (myRgbGreen>=myRgbBlue ? 60 * ((myRgbGreen-myRgbBlue) / (float)(myHsbBright-min)) : 60 * ((myRgbGreen-myRgbBlue) / (float)(myHsbBright-min)) + 360);
    else if (myHsbBright == myRgbGreen)
      myHsbHue = 60 * ((myRgbBlue-myRgbRed) / (float)(myHsbBright-min)) + 120;
    else
      myHsbHue = 60 * ((myRgbRed-myRgbGreen) / (float)(myHsbBright-min)) + 240;
    // Saturation is the spread relative to the largest channel. Black has brightness 0 and gets
    // saturation 0 instead of a division by zero.
    if (myHsbBright == 0)
      myHsbSat = 0;
    else
      myHsbSat = (myHsbBright-min) / (float)myHsbBright;
  }

  /// <summary>
  /// HSL hue uses the same sector rule as HSB, while luminance and saturation come from the mean
  /// and spread of the largest and smallest channels.
  /// </summary>
  private void UpdateHslFromRgb() {
    float max = Math.Max(myRgbRed, Math.Max(myRgbGreen, myRgbBlue));
    float min = Math.Min(myRgbRed, Math.Min(myRgbGreen, myRgbBlue));
    myHslLum = 0.5f * (max+min);
    // Grays get hue and saturation 0 and return early. Past this point max > min >= 0 and min < 1,
    // so max + min and 2 - (max + min) are both nonzero.
    if (max == min) {
      myHslHue = 0;
      myHslSat = 0;
      return;
    }
    if (max == myRgbRed)
      myHslHue = 60 * ((myRgbGreen-myRgbBlue) / (max-min));
    else if (max == myRgbGreen)
      myHslHue = 60 * ((myRgbBlue-myRgbRed) / (max-min)) + 120;
    else
      myHslHue = 60 * ((myRgbRed-myRgbGreen) / (max-min)) + 240;
    // A red-dominant color with blue above green gives a negative angle. Adding 360 brings it into
    // 0..360, so RGB (1, 0, 0.5) gives -30 + 360 = 330.
    while (myHslHue < 0)
      myHslHue += 360;
    // The spread is divided by the sum at or below half luminance, and by 2 minus the sum above
    // it. RGB (0.8, 0.4, 0.4) has luminance 0.6, so its saturation is 0.4 / (2 - 1.2) = 0.5, with
    // hue 0.
    if (myHslLum <= 0.5f)
      myHslSat = (max-min) / (max+min);
    else
      myHslSat = (max-min) / (2-(max+min));
  }

  /// <summary>
  /// CMY is the exact complement of RGB, so nothing is lost converting either way.
  /// </summary>
  private void UpdateCmyFromRgb() {
    myCmyCyan = 1 - myRgbRed;
    myCmyMagenta = 1 - myRgbGreen;
    myCmyYellow = 1 - myRgbBlue;
  }

  private void UpdateCmykFromRgb() {
    float c = 1 - myRgbRed;
    float m = 1 - myRgbGreen;
    float y = 1 - myRgbBlue;
    // Key is the smallest of the three complements, which equals 1 minus the largest RGB channel,
    // and the rest is scaled into 0..1 against 1 - key. RGB (0.5, 0.25, 0) gives c 0.5, m 0.75, y
    // 1 and key 0.5. That yields cyan 0, magenta 0.25/0.5 = 0.5 and yellow 0.5/0.5 = 1.
    myCmykKey = Math.Min(c, Math.Min(m, y));
    // Pure black has key 1, which would make 1 - key zero, so the other three are set to 0
    // instead.
    if (myCmykKey == 1) {
      myCmykCyan = 0;
      myCmykMagenta = 0;
      myCmykYellow = 0;
      return;
    }
    myCmykCyan = (c-myCmykKey) / (1-myCmykKey);
    myCmykMagenta = (m-myCmykKey) / (1-myCmykKey);
    myCmykYellow = (y-myCmykKey) / (1-myCmykKey);
  }

  /// <summary>
  /// Uses a six-sector scheme: hue / 60 picks sector i and the fraction f within it. Each sector
  /// sets one channel to brightness, one to brightness*(1 - saturation), and the third to a value
  /// sliding between them.
  /// </summary>
  private static void HsbToRgb(float hue, float saturation, float brightness, out float red, out float green, out float blue) {
    // With no saturation the hue has no effect, and every channel equals brightness.
    if (saturation == 0) {
      red = brightness;
      green = brightness;
      blue = brightness;
      return;
    }
    // The modulo maps hue 360 to sector 0, the same as hue 0.
    int i = (int)(Math.Floor(hue/60d) % 6);
    // Hue 30 with saturation 1 and brightness 1 gives i 0 and f 0.5, so vmin 0, m 0.5 and n 0.5.
    // Case 0 then yields RGB (1, 0.5, 0), the inverse of the HSB example above.
    float f = (hue/60) - (float)Math.Floor(hue/60d);
    float vmin = brightness * (1-saturation);
    float m = brightness * (1-f*saturation);
    float n = brightness * (1-(1-f)*saturation);
    switch (i) {
      case 0: default: red = brightness; green = n; blue = vmin; break;
      case 1: red = m; green = brightness; blue = vmin; break;
      case 2: red = vmin; green = brightness; blue = n; break;
      case 3: red = vmin; green = m; blue = brightness; break;
      case 4: red = n; green = vmin; blue = brightness; break;
      case 5: red = brightness; green = vmin; blue = m; break;
    }
  }

  /// <summary>
  /// Builds two levels, t1 and t2, from luminance and saturation. It then evaluates one
  /// piecewise-linear ramp per channel at the hue shifted by +1/3, 0 and -1/3 of a turn.
  /// </summary>
  private static void HslToRgb(float hue, float saturation, float luminance, out float red, out float green, out float blue) {
    // No saturation means a gray whose three channels equal luminance.
    if (saturation == 0) {
      red = luminance;
      green = luminance;
      blue = luminance;
      return;
    }
    // t2 is the upper level and t1 = 2*luminance - t2 the lower one, so their mean is the
    // luminance. Hue 0, saturation 1 and luminance 0.5 take the else branch, giving t2 = 1.5 - 0.5
    // = 1 and t1 = 0.
    float t2;
    if (luminance < 0.5)
      t2 = luminance * (1+saturation);
    else
      t2 = (luminance+saturation) - (luminance*saturation);
    float t1 = 2*luminance - t2;
    float h = hue / 360;
    float tR = h + 0.33333334f;
    float tG = h;
    float tB = h - 0.33333334f;
    // Each offset hue is wrapped by one turn into 0..1.
    if (tR < 0)
      tR = tR + 1;
    else if (tR > 1)
      tR = tR - 1;
    if (tG < 0)
      tG = tG + 1;
    else if (tG > 1)
      tG = tG - 1;
    if (tB < 0)
      tB = tB + 1;
    else if (tB > 1)
      tB = tB - 1;
    // Each channel rises from t1 to t2 over the first sixth, holds t2 until one half, falls back
    // to t1 by two thirds, then stays at t1. In the example, tR = 1/3 lies in the flat part, so
    // red = t2 = 1, and tG = 0 gives green = t1 = 0.
    if (tR < (1/6f))
      red = t1+(t2-t1)*6*tR;
    else if (tR < 0.5f)
      red = t2;
    else if (tR < (2/3f))
      red = t1+(t2-t1)*6*(0.6666667f-tR);
    else
      red = t1;
    if (tG < (1/6f))
      green = t1+(t2-t1)*6*tG;
    else if (tG < 0.5f)
      green = t2;
    else if (tG < (2/3f))
      green = t1+(t2-t1)*6*(0.6666667f-tG);
    else
      green = t1;
    if (tB < (1/6f))
      blue = t1+(t2-t1)*6*tB;
    else if (tB < 0.5f)
      blue = t2;
    else if (tB < (2/3f))
      blue = t1+(t2-t1)*6*(0.6666667f-tB);
    else
      blue = t1;
    // Results above 1 are cut to 1 before they reach the caller.
    if (red > 1)
      red = 1;
    if (green > 1)
      green = 1;
    if (blue > 1)
      blue = 1;
  }

  /// <summary>
  /// Inverse of UpdateCmyFromRgb: each channel is one minus its component.
  /// </summary>
  private static void CmyToRgb(float cyan, float magenta, float yellow, out float red, out float green, out float blue) {
    red = 1 - cyan;
    green = 1 - magenta;
    blue = 1 - yellow;
  }

  /// <summary>
  /// Each channel is (1 - component) times (1 - key), written out. Cyan 0.5 with key 0.5 gives red
  /// 1 - 0.25 - 0.5 = 0.25.
  /// </summary>
  private static void CmykToRgb(float cyan, float magenta, float yellow, float key, out float red, out float green, out float blue) {
    red = 1 - cyan*(1-key) - key;
    green = 1 - magenta*(1-key) - key;
    blue = 1 - yellow*(1-key) - key;
  }

  /// <summary>
  /// Converts 0..255 channels to fractions and takes alpha from the Color, so a transparent input
  /// stays transparent.
  /// </summary>
  public static GoColor From(Color color) {
    GoColor newc = new GoColor();
    newc.SetArgb(color.A/255f, color.R/255f, color.G/255f, color.B/255f);
    return newc;
  }

  public static GoColor From(KnownColor color) {
    return GoColor.From(Color.FromKnownColor(color));
  }

  public static GoColor From(string name) {
    return GoColor.From(Color.FromName(name));
  }

  /// <summary>
  /// Starts from a default instance and lets SetArgb validate the values and derive every model.
  /// </summary>
  public static GoColor FromArgb(float alpha, float red, float green, float blue) {
    GoColor newc = new GoColor();
    newc.SetArgb(alpha, red, green, blue);
    return newc;
  }

  /// <summary>
  /// Fixes alpha at 1, so the result is opaque.
  /// </summary>
  public static GoColor FromRgb(float red, float green, float blue) {
    return GoColor.FromArgb(1, red, green, blue);
  }

  /// <summary>
  /// Builds a Color without keeping a GoColor. Each fraction times 255 is cast to byte, which
  /// truncates, so 0.5 gives 127 where the Color property gives 128.
  /// </summary>
  public static Color ColorFromArgb(float alpha, float red, float green, float blue) {
    return Color.FromArgb((int)(byte)(alpha*255), (int)(byte)(red*255), (int)(byte)(green*255), (int)(byte)(blue*255));
  }

  public static Color ColorFromRgb(float red, float green, float blue) {
    return GoColor.ColorFromArgb(1, red, green, blue);
  }

  public static GoColor FromAhsb(float alpha, float hue, float saturation, float brightness) {
    GoColor newc = new GoColor();
    newc.SetAhsb(alpha, hue, saturation, brightness);
    return newc;
  }

  public static GoColor FromHsb(float hue, float saturation, float brightness) {
    return GoColor.FromAhsb(1, hue, saturation, brightness);
  }

  /// <summary>
  /// Checks the ranges, converts HSB to RGB with the same helper the struct uses, then truncates
  /// each channel to a byte as ColorFromArgb does.
  /// </summary>
  public static Color ColorFromAhsb(float alpha, float hue, float saturation, float brightness) {
    if (alpha<0 || alpha>1 || hue<0 || hue>360 || saturation<0 || saturation>1 || brightness<0 || brightness>1)
      throw new ArgumentException("Invalid values.");
    float red, green, blue;
    HsbToRgb(hue, saturation, brightness, out red, out green, out blue);
    return Color.FromArgb((int)(byte)(alpha*255), (int)(byte)(red*255), (int)(byte)(green*255), (int)(byte)(blue*255));
  }

  public static Color ColorFromHsb(float hue, float saturation, float brightness) {
    return GoColor.ColorFromAhsb(1, hue, saturation, brightness);
  }

  public static GoColor FromAhsl(float alpha, float hue, float saturation, float luminance) {
    GoColor newc = new GoColor();
    newc.SetAhsl(alpha, hue, saturation, luminance);
    return newc;
  }

  public static GoColor FromHsl(float hue, float saturation, float luminance) {
    return GoColor.FromAhsl(1, hue, saturation, luminance);
  }

  /// <summary>
  /// Follows the same steps as ColorFromAhsb, using the HSL conversion.
  /// </summary>
  public static Color ColorFromAhsl(float alpha, float hue, float saturation, float luminance) {
    if (alpha<0 || alpha>1 || hue<0 || hue>360 || saturation<0 || saturation>1 || luminance<0 || luminance>1)
      throw new ArgumentException("Invalid values.");
    float red, green, blue;
    HslToRgb(hue, saturation, luminance, out red, out green, out blue);
    return Color.FromArgb((int)(byte)(alpha*255), (int)(byte)(red*255), (int)(byte)(green*255), (int)(byte)(blue*255));
  }

  public static Color ColorFromHsl(float hue, float saturation, float luminance) {
    return GoColor.ColorFromAhsl(1, hue, saturation, luminance);
  }

  public static GoColor FromAcmy(float alpha, float cyan, float magenta, float yellow) {
    GoColor newc = new GoColor();
    newc.SetAcmy(alpha, cyan, magenta, yellow);
    return newc;
  }

  public static GoColor FromCmy(float cyan, float magenta, float yellow) {
    return GoColor.FromAcmy(1, cyan, magenta, yellow);
  }

  /// <summary>
  /// Checks the ranges, takes each RGB channel as one minus its CMY component, then truncates to
  /// bytes.
  /// </summary>
  public static Color ColorFromAcmy(float alpha, float cyan, float magenta, float yellow) {
    if (alpha<0 || alpha>1 || cyan<0 || cyan>1 || magenta<0 || magenta>1 || yellow<0 || yellow>1)
      throw new ArgumentException("Invalid values.");
    float red, green, blue;
    CmyToRgb(cyan, magenta, yellow, out red, out green, out blue);
    return Color.FromArgb((int)(byte)(alpha*255), (int)(byte)(red*255), (int)(byte)(green*255), (int)(byte)(blue*255));
  }

  public static Color ColorFromCmy(float cyan, float magenta, float yellow) {
    return GoColor.ColorFromAcmy(1, cyan, magenta, yellow);
  }

  public static GoColor FromAcmyk(float alpha, float cyan, float magenta, float yellow, float key) {
    GoColor newc = new GoColor();
    newc.SetAcmyk(alpha, cyan, magenta, yellow, key);
    return newc;
  }

  public static GoColor FromCmyk(float cyan, float magenta, float yellow, float key) {
    return GoColor.FromAcmyk(1, cyan, magenta, yellow, key);
  }

  /// <summary>
  /// Checks the four CMYK components, converts them to RGB and truncates each channel to a byte as
  /// the other ColorFrom methods do.
  /// </summary>
  public static Color ColorFromAcmyk(float alpha, float cyan, float magenta, float yellow, float key) {
    if (cyan<0 || cyan>1 || magenta<0 || magenta>1 || yellow<0 || yellow>1 || key<0 || key>1)
      throw new ArgumentException("Invalid values.");
    float red, green, blue;
    CmykToRgb(cyan, magenta, yellow, key, out red, out green, out blue);
    return Color.FromArgb((int)(byte)(alpha*255), (int)(byte)(red*255), (int)(byte)(green*255), (int)(byte)(blue*255));
  }

  public static Color ColorFromCmyk(float cyan, float magenta, float yellow, float key) {
    return GoColor.ColorFromAcmyk(1, cyan, magenta, yellow, key);
  }
};

} // end namespace
