/*
 * Decides whether a licensed component may be created, by finding a license key and decoding it.
 * GetLicense first builds diagnostic text about the entry assembly. It then tries a key embedded
 * in GoLayout's version fields, then the license context's saved key, then the saved key of each
 * loaded assembly; with none found it reads byte values from the registry. Each candidate goes to
 * Dispose, which decrypts it, splits it on '|' and checks package, version, machine, user and date
 * fields, returning a numeric code. Code 4 yields a license silently, codes 2 and 6 yield one
 * after a notice, and anything else shows a diagnostic message and may throw.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;

namespace Northwoods.Go.Layout
{
  /// <summary>
  /// This class manages end-user licenses.
  /// For evaluation packages the duration is determined by an evaluation key.
  /// </summary>
  [Serializable]
  public sealed class GoLayoutLicenseProvider : LicenseProvider
  {
    /// <summary>
    /// Set once the evaluation notice has been shown in an interactive session, so later checks in
    /// the same process skip that message box; the invalid-license path does not consult it.
    /// </summary>
    private static bool err;

    /// <summary>
    /// This is called to verify the End-User license.  If licensing fails it reports
    /// the problem and may throw a LicenseException.
    /// </summary>
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
    {
      // Diagnostic text that is appended only to the invalid-license message; each reflection
      // probe has its own try, so a failure leaves a marker such as ?fn? instead of aborting the
      // check.
      string traceMailString = "\nEnvironment info:\n";
      {
        string traceMailString1 = traceMailString + "version: " + GoLayout.VersionName + "\n";
        // GetEntryAssembly can return null, for example when the process was started from
        // unmanaged code; the text then records a null entry.
        if (Assembly.GetEntryAssembly() != null)
        {
          traceMailString = traceMailString1 + "entry: ";
          try
          {
            traceMailString += Assembly.GetEntryAssembly().FullName;
          }
          catch (Exception)
          {
            traceMailString += "?fn?";
          }

          MethodInfo entryPointInfo = (MethodInfo) null;
          try
          {
            entryPointInfo = Assembly.GetEntryAssembly().EntryPoint;
          }
          catch (Exception)
          {
            traceMailString += "?ep?";
          }
          if (entryPointInfo != null)
            traceMailString += ", has entry point\n";
          else
            traceMailString += ", no entry point\n";
        }
        else
          traceMailString = traceMailString1 + "null entry\n";
      }

      // Holds Dispose's result: 4 is accepted, 2 and 6 are accepted with a notice, 0 is rejected,
      // and -1 means decryption failed.
      int licenseCode = 0;
      string key = "";
      try
      {
        try
        {
          string traceMailString1 = traceMailString;
          string versionName = GoLayout.myVersionName;
          traceMailString = traceMailString1 + versionName + "\n";
          if (GoLayout.myVersionCallingAssembly != "")
          {
            traceMailString = traceMailString + GoLayout.myVersionCallingAssembly + "\n";
          }
          else
          {
            traceMailString += "null licensed assembly\n";
          }
          // A version name longer than 24 characters is itself treated as the key, and the
          // saved-key lookups below are skipped.
          if (GoLayout.myVersionName.Length > 24)
            key = GoLayout.myVersionName;
        }
        catch (Exception)
        {
        }
        if (key == null || key.Length == 0)
        {
          try
          {
            key = context.GetSavedLicenseKey(type, (Assembly) null);
          }
          catch (Exception ex)
          {
            Exception exception = ex;
            key = (string) null;
            traceMailString = traceMailString + "\n" + exception.ToString();
          }

          if (key != null)
          {
            string traceMailString1 = traceMailString;
            string savedKey = key;
            traceMailString = traceMailString1 + "\nsaved key: " + savedKey + "\n";
          }
          else
          {
            traceMailString += "\nnull saved key\n";
          }

          // Falls back to asking for a saved key on behalf of each loaded assembly, stopping at
          // the first non-empty one; a failure for one assembly just moves on to the next.
          if (key == null || key.Length == 0)
          {
            try
            {
              AppDomain currentDomain = AppDomain.CurrentDomain;
              Assembly[] assemblies = currentDomain.GetAssemblies();
              foreach (Assembly assembly in assemblies)
              {
                string traceMailString1 = traceMailString;
                string fullName = assembly.FullName;
                traceMailString = traceMailString1 + fullName + "\n";
                try
                {
                  key = context.GetSavedLicenseKey(type, assembly);
                }
                catch (Exception)
                {
                  key = (string) null;
                }
                if (key != null && key.Length > 0)
                  break;
              }
            }
            catch (Exception)
            {
            }
          }
        }
        // Runtime path: the key is decoded by the Rijndael pass (run 4) and, when that gives zero
        // or a negative value, by the TripleDES pass (run 0), both with the runtime field layout.
        // Only code 4 returns here; other codes fall through to the notice or invalid handling
        // below.
        if (key != null && key.Length > 0)
        {
          licenseCode = this.Dispose(key, 4);
          if (licenseCode < 0)
          {
            licenseCode = this.Dispose(key, 0);
            if (licenseCode == 0)
              licenseCode = 4;
          }
          else if (licenseCode == 0)
            licenseCode = this.Dispose(key, 0);
          if (licenseCode == 4)
            return (License) new GoLayoutLicenseProvider.GoLayoutLicense(key, licenseCode);
        }
        else
        {
          // Development path: a byte value named after the assembly is read from a fixed subkey,
          // current user before local machine, and re-encoded as Base64 so Dispose can treat it
          // like any other key string.
          key = "";
          RegistryKey registryKey = (RegistryKey) null;
          try
          {
            registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Northwoods Software\\Go.NET");
          }
          catch (Exception)
          {
          }
          if (registryKey == null)
          {
            try
            {
              registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Northwoods Software\\Go.NET");
            }
            catch (Exception)
            {
            }
          }
          if (registryKey != null)
          {
            string valueName = type.Assembly.GetName().Name;
            object value = (object) null;
            try
            {
              value = registryKey.GetValue(valueName);
            }
            catch (Exception)
            {
            }
            if (value != null && value is byte[])
              key = Convert.ToBase64String((byte[]) value);
          }
          // Runs 5 and 1 use the developer field layout, because their low two bits are non-zero,
          // with Rijndael and TripleDES respectively.
          licenseCode = this.Dispose(key, 5);
          if (licenseCode < 0)
          {
            licenseCode = this.Dispose(key, 1);
          }
          else if (licenseCode == 0)
            licenseCode = this.Dispose(key, 1);
          // When the developer key is rejected, a second value named with the " eval" suffix is
          // tried with runs 6 and 2.
          if (licenseCode == 0 && registryKey != null)
          {
            key = "";
            string valueName = type.Assembly.GetName().Name + " eval";
            object value = (object) null;
            try
            {
              value = registryKey.GetValue(valueName);
            }
            catch (Exception)
            {
            }
            if (value != null && value is byte[])
              key = Convert.ToBase64String((byte[]) value);
            licenseCode = this.Dispose(key, 6);
            if (licenseCode < 0)
            {
              licenseCode = this.Dispose(key, 2);
              if (licenseCode == 0)
                licenseCode = 2;
            }
            else if (licenseCode == 0)
              licenseCode = this.Dispose(key, 2);
          }
          // Keys scoring 4 or 6 are stored in the design-time context so they can travel with the
          // built application. At design time a license is returned whatever the code, so the
          // designer keeps working.
          if (licenseCode >= 4 && context.UsageMode == LicenseUsageMode.Designtime)
            context.SetSavedLicenseKey(type, key);
          if (licenseCode == 4 || context.UsageMode == LicenseUsageMode.Designtime)
            return (License) new GoLayoutLicenseProvider.GoLayoutLicense(key, licenseCode);
        }
      }
      catch (Exception ex)
      {
        // Unexpected failures are recorded in the diagnostic text, and licenseCode keeps its last
        // value, so control continues to the checks below.
        traceMailString = traceMailString + "\n" + ex.ToString();
      }

      // The mask matches codes 2 and 6 (6 & 3 == 2) but not 0, 4 or -1 (-1 & 3 == 3). Example:
      // code 6 prints "beta" and omits the purchase line, while code 2 prints "evaluation" and
      // adds it.
      if ((licenseCode & 3) == 2)
      {
        string message = string.Concat(new string[12]
        {
          "Built using GoLayout Win for .NET Windows Forms, version ",
          this.StringFloat(GoLayout.Version),
          Environment.NewLine,
          "Copyright © Northwoods Software, 1998-2011.  All Rights Reserved.",
          Environment.NewLine,
          "This software is licensed for a limited ",
          licenseCode > 4 ? "beta" : "evaluation",
          " period.",
          Environment.NewLine,
          Environment.NewLine,
          "DO NOT DISTRIBUTE OR DEPLOY THIS SOFTWARE.",
          Environment.NewLine
        });
        if (licenseCode < 4)
          message = message + Environment.NewLine + "Please purchase a license at www.vendor.example" + Environment.NewLine;
        // Non-interactive processes write the notice to the console on every check; the message
        // box appears once per process.
        if (SystemInformation.UserInteractive)
        {
          if (!err)
          {
            err = true;
            MessageBox.Show(message, type.Name + " License Check", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          }
        }
        else
        {
          Console.WriteLine(type.Name + " License Check");
          Console.WriteLine(message);
        }
        // The notice text itself becomes the key of the returned license.
        return (License) new GoLayoutLicenseProvider.GoLayoutLicense(message, licenseCode);
      }

      // Reached when no path above returned a license, including every negative or zero code.
      string invalidMessage = string.Concat(new string[24]
      {
        "Built using GoLayout Win for .NET Windows Forms, version ",
        this.StringFloat(GoLayout.Version),
        Environment.NewLine,
        "Copyright © Northwoods Software, 1998-2011.  All Rights Reserved.",
        Environment.NewLine,
        "The license for this copy of GoLayout is invalid or has expired.",
        Environment.NewLine,
        Environment.NewLine,
        "Please purchase a license at www.vendor.example",
        Environment.NewLine,
        "If you have already purchased a GoLayout development license,",
        Environment.NewLine,
        "  have you requested an Unlock Code for your development machine by running the GoDiagram LicenseManager?",
        Environment.NewLine,
        "If you have already entered an Unlock Code in the LicenseManager,",
        Environment.NewLine,
        "  did you link license objects into your application via the Microsoft license compiler?",
        Environment.NewLine,
        "  (Make sure the needed components and correct FOUR-part VERSION are listed in the LICENSES.LICX file,",
        Environment.NewLine,
        "   and that the LICENSES.LICX file is part of your EXECUTABLE's project, not in a DLL.)",
        Environment.NewLine,
        "You also cannot rename your assembly after it has been linked.",
        Environment.NewLine
      });
      // The diagnostic text collected above is appended, so the message shows which assemblies and
      // keys were examined.
      string fullMessage = invalidMessage + traceMailString;
      if (SystemInformation.UserInteractive)
      {
        MessageBox.Show(fullMessage, type.Name + " License Check", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
      else
      {
        Console.WriteLine(type.Name + " License Check");
        Console.WriteLine(fullMessage);
      }
      // With allowExceptions false the caller gets null instead of an exception.
      if (allowExceptions)
        throw new LicenseException(type, instance, fullMessage);
      return (License) null;
    }

    /// <summary>
    /// This method decodes a string key to check for licensing information.
    /// Returns 4 for a valid license, 6 for a valid key within 7 days of expiring,
    /// 2 for a valid evaluation key, 0 if the key is not good,
    /// and -1 if the key could not be decrypted.
    /// </summary>
    private int Dispose(string ks, int run)
    {
      // An empty key is rejected without decryption, which covers the registry path when no value
      // was found.
      if (ks.Length == 0)
        return 0;
      try
      {
        byte[] encrypted = Convert.FromBase64String(ks);
        // The same 16-byte array serves as both key and IV for either algorithm.
        byte[] keyBytes = new byte[16] { (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0 };
        // Only the bytes returned by the single Read call below are decoded, and at most 4096 of
        // them.
        byte[] decrypted = new byte[4096];
        int byteCount = 0;
        MemoryStream memoryStream = new MemoryStream(encrypted);
        CryptoStream cryptoStream = (CryptoStream) null;
        try
        {
          ICryptoTransform cryptoTransform = (ICryptoTransform) null;
          // Runs 4 and above select Rijndael and lower runs select TripleDES; the low two bits of
          // run choose the field layout further down.
          if (run >= 4)
          {
            cryptoTransform = (ICryptoTransform) new RijndaelManaged().CreateDecryptor(keyBytes, keyBytes);
          }
          else
            cryptoTransform = (ICryptoTransform) new TripleDESCryptoServiceProvider().CreateDecryptor(keyBytes, keyBytes);
          cryptoStream = new CryptoStream((Stream) memoryStream, cryptoTransform, CryptoStreamMode.Read);
          byteCount = cryptoStream.Read(decrypted, 0, decrypted.Length);
          cryptoStream.Close();
        }
        catch (InvalidOperationException)
        {
          // Other exceptions, such as malformed Base64 or a CryptographicException, escape to the
          // outer catch and yield 0 rather than -1.
          return -1;
        }
        finally
        {
          // Closing again here also releases the streams when Read throws, since the explicit
          // Close above is then skipped.
          if (cryptoStream != null)
            cryptoStream.Close();
          memoryStream.Close();
        }
        char[] chars = new char[new UTF8Encoding().GetDecoder().GetCharCount(decrypted, 0, byteCount)];
        int count = new UTF8Encoding().GetDecoder().GetChars(decrypted, 0, byteCount, chars, 0);
        string text = new string(chars, 0, count);
        char[] separators = new char[1] { '|' };
        // The decrypted text is a '|'-separated record whose fields are read by position, with
        // defaults when the record is short.
        string[] fields = text.Split(separators);
        int fieldCount = fields.Length;
        DateTime today = DateTime.Today;
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Runtime layout (runs 0 and 4): field 0 is the calling assembly, 1 the package, 2-3 the
        // maximum version, 10 a type letter, 11-13 the expiry date and 14 the grace days. Records
        // with fewer than 11 fields are rejected, so the defaults for fields 0-10 are never used.
        if ((run & 3) == 0)
        {
          if (fieldCount < 11)
            return 0;
          string callingAssemblyname = fieldCount > 0 ? fields[0] : "";
          string packageName = fieldCount > 1 ? fields[1] : "";
          int maxMajor = fieldCount > 2 ? this.ParseInt(fields[2]) : -1;
          int maxMinor = fieldCount > 3 ? this.ParseInt(fields[3]) : -1;
          string Type = fieldCount > 10 ? fields[10] : "E";
          int Year = fieldCount > 11 ? this.ParseInt(fields[11]) : 9999;
          int Month = fieldCount > 12 ? this.ParseInt(fields[12]) : 1;
          int Day = fieldCount > 13 ? this.ParseInt(fields[13]) : 1;
          int graceDays = fieldCount > 14 ? this.ParseInt(fields[14]) : 360;
          // The package name is compared case-insensitively with the library's assembly name,
          // where ".GoRT" becomes ".Go"; an empty package field matches anything.
          string assemblyName = GoLayout.myVersionAssembly.Replace(".GoRT", ".Go");
          if (packageName.Length > 0 && string.Compare(packageName, assemblyName, true, culture) != 0)
            return 0;
          // Example: maxMajor 4 with maxMinor 2 accepts 4.2 and 3.9 but rejects 4.3 and 5.0. A
          // negative maxMajor disables the check.
          if (maxMajor >= 0)
          {
            if (GoLayout.myVersionMajor > maxMajor)
              return 0;
            if (maxMinor >= 0 && GoLayout.myVersionMajor == maxMajor && GoLayout.myVersionMinor > maxMinor)
              return 0;
          }

          // Type 'E' never passes at run time, and 'R' also requires field 0 to equal the calling
          // assembly. An empty type field throws on Type[0] and ends as 0.
          if (Type[0] == 'E')
            return 0;
          if (Type[0] == 'R' && (GoLayout.myVersionCallingAssembly == "" || string.Compare(callingAssemblyname, GoLayout.myVersionCallingAssembly, true, culture) != 0))
            return 0;
          // Example: with graceDays 360, an expiry 400 days out returns 4, 100 days out returns 6,
          // and 3 days out falls through to 0. An impossible date throws and also ends as 0.
          DateTime RunOnlyDate = new DateTime(Year, Month, Day);
          if (today.AddDays((double) graceDays) <= RunOnlyDate)
            return 4;
          if (today.AddDays(7.0) <= RunOnlyDate)
            return 6;
        }
        else
        {
          // Developer layout (runs 1, 2, 5, 6): the same package and version fields plus machine
          // (4), user (5) and expiry (6-8). There is no minimum field count, so missing date parts
          // default to 1 and a missing type to "E".
          string packageName = fieldCount > 1 ? fields[1] : "";
          int maxMajor = fieldCount > 2 ? this.ParseInt(fields[2]) : -1;
          int maxMinor = fieldCount > 3 ? this.ParseInt(fields[3]) : -1;
          string machineName = fieldCount > 4 ? fields[4] : "";
          string userName = fieldCount > 5 ? fields[5] : "";
          int rYear = fieldCount > 6 ? this.ParseInt(fields[6]) : 1;
          int rMonth = fieldCount > 7 ? this.ParseInt(fields[7]) : 1;
          int rDay = fieldCount > 8 ? this.ParseInt(fields[8]) : 1;
          DateTime expiry = new DateTime(rYear, rMonth, rDay);
          string Type = fieldCount > 10 ? fields[10] : "E";
          int graceDays = fieldCount > 14 ? this.ParseInt(fields[14]) : 360;
          string assemblyName = GoLayout.myVersionAssembly.Replace(".GoRT", ".Go");
          if (packageName.Length > 0 && string.Compare(packageName, assemblyName, true, culture) != 0)
            return 0;
          if (maxMajor >= 0)
          {
            if (GoLayout.myVersionMajor > maxMajor)
              return 0;
            if (maxMinor >= 0 && GoLayout.myVersionMajor == maxMajor && GoLayout.myVersionMinor > maxMinor)
              return 0;
          }
          // Empty machine or user fields match any machine or user; otherwise they are compared
          // case-insensitively with the current environment.
          if (machineName.Length > 0 && string.Compare(Environment.MachineName, machineName, true, culture) != 0)
            return 0;
          if (userName.Length > 0 && string.Compare(Environment.UserName, userName, true, culture) != 0)
            return 0;

          // Type 'B' scores like the runtime check (4 or 6). Any other type, including the default
          // "E", returns 2 while the expiry is at least 7 days away. Example: expiry in 30 days
          // gives 2, and in 5 days gives 0.
          if (Type[0] == 'B')
          {
            if (today.AddDays((double) graceDays) <= expiry)
              return 4;
            if (today.AddDays(7.0) <= expiry)
              return 6;
          }
          else if (today.AddDays(7.0) <= expiry)
            return 2;
        }
      }
      catch (Exception)
      {
      }
      // Every rejection, parse error, bad date or empty type field ends here as 0.
      return 0;
    }

    /// <summary>Convert a string to a number, using the invariant culture.</summary>
    private int ParseInt(string s)
    {
      // Bad or oversized text throws FormatException or OverflowException, which Dispose's outer
      // catch turns into 0.
      return int.Parse(s, (IFormatProvider) NumberFormatInfo.InvariantInfo);
    }

    /// <summary>Convert a number to a string, using the invariant culture.</summary>
    private string StringFloat(float f)
    {
      // The invariant format keeps the version text in the notices the same in every culture.
      return f.ToString((IFormatProvider) NumberFormatInfo.InvariantInfo);
    }

    /// <summary>
    /// The license object handed back to callers. It carries only a key string, which is either the
    /// accepted key or the notice text; the code argument is not stored.
    /// </summary>
    [Serializable]
    internal sealed class GoLayoutLicense : License, ISerializable
    {
      private string myKey;

      internal GoLayoutLicense(string key, int c)
      {
        this.myKey = key;
      }

      /// <summary>
      /// Holds no resources, so there is nothing to release.
      /// </summary>
      public override void Dispose()
      {
      }

      /// <summary>
      /// Serialization constructor paired with GetObjectData. Both use the name "myKey", so
      /// renaming one side breaks round-tripping.
      /// </summary>
      internal GoLayoutLicense(SerializationInfo info, StreamingContext context)
      {
        this.myKey = (string) info.GetValue("myKey", typeof (string));
      }

      [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
      public void GetObjectData(SerializationInfo info, StreamingContext context)
      {
        info.AddValue("myKey", (object) this.myKey);
      }

      public override string LicenseKey
      {
        get
        {
          return this.myKey;
        }
      }
    }
  }
}
