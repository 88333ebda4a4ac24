/*
 * Reports a version for the instruments library. VersionName returns a fixed string; on first use
 * it also records the executing assembly's simple name and parses major and minor numbers from
 * GoView.VersionName. Version cuts VersionName after its second dot and caches the parsed float.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace Northwoods.Go.Instruments {
  public class GoInstruments {

    internal static float myVersion = -1.0f;

    internal static string myVersionName= "";

    internal static string myVersionCallingAssembly = "";

    internal static string myVersionAssembly = "";

    internal static int myVersionMajor;

    internal static int myVersionMinor;

    public GoInstruments() {

    }

    public static float Version {
      get {
        if (myVersion < 0) {
          string vs = VersionName;
          int first = vs.IndexOf('.');
          if (first >= 0) {
            int second = vs.IndexOf('.', first+1);
            if (second > 0)
              vs = vs.Substring(0, second);
          }
          try {
            myVersion  = float.Parse(vs, NumberFormatInfo.InvariantInfo);
          } catch (ArithmeticException) {
          }
        }
        return myVersion;
      }
    }

    public static string VersionName {
      get {
        // An empty name means setup has not run; the assembly name is the FullName text before its
        // first comma. For a version "a.b.c", major is the text before the first dot and minor the
        // text between the first and second dots.
        if (myVersionAssembly == null || myVersionAssembly.Length == 0) {
          string str = Assembly.GetExecutingAssembly().FullName;
          myVersionAssembly = str.Substring(0, str.IndexOf(','));
          string vs = GoView.VersionName;
          int first = vs.IndexOf('.');
          int second = vs.IndexOf('.', first+1);
          myVersionMajor = int.Parse(vs.Substring(0, first), NumberFormatInfo.InvariantInfo);
          myVersionMinor = int.Parse(vs.Substring(first+1, second-(first+1)), NumberFormatInfo.InvariantInfo);
        }
        return "3.0.3.3";
      }
      set {
        myVersionName = value;
        string str = Assembly.GetCallingAssembly().FullName;
        myVersionCallingAssembly = str.Substring(0, str.IndexOf(','));
      }
    }
  }
}
