/*
 * Decides at run time whether the GoLayout component is licensed, and returns a License object or
 * reports failure. GetLicense looks for a key string in a fixed order: the GoLayout version-name
 * field, the context's saved key, saved keys of every loaded assembly, and finally binary values
 * under a registry subkey. Each candidate goes to Dispose, which decrypts it, splits it into '|'
 * fields and checks them against the library version, calling assembly, machine, user and a
 * licence date. The result code decides what comes back: a full license, a trial license carrying
 * a notice text, or a LicenseException or null. GetLicense also builds a diagnostic text as it
 * goes, and that text only surfaces in the failure message.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.IO;
using System.ComponentModel;
using Microsoft.Win32;

namespace Northwoods.GoWeb.Layout {
/// <summary>
/// Plugged into the .NET component licensing model, so LicenseManager calls GetLicense when a
/// licensed GoLayout type is created.
/// </summary>
[Serializable]
public sealed class GoLayoutLicenseProvider : LicenseProvider {
    

    /// <summary>
    /// Uses the invariant culture so numeric key fields parse the same way under any machine
    /// locale.
    /// </summary>
    private int ParseInt(string s) {
        return Int32.Parse(s, NumberFormatInfo.InvariantInfo);
    }

    /// <summary>
    /// Formats the version number for the notices with the invariant culture, so the decimal
    /// separator is always a period.
    /// </summary>
    private string StringFloat(float f) {
        return f.ToString(NumberFormatInfo.InvariantInfo);
    }

    public override License GetLicense(LicenseContext context, Type type, 
                    object instance, bool allowExceptions) {

        // Collects environment details such as assemblies and exceptions; they appear only in the
        // invalid-license exception message at the end.
        string appinfo = "\nEnvironment info:\n";
        appinfo += "version: " + GoLayout.VersionName + "\n";

        // Each reflection call sits in its own try block, so a failure just adds a marker such as
        // "?fn?" instead of stopping license lookup.
        if (System.Reflection.Assembly.GetEntryAssembly() != null) {
            appinfo += "entry: ";
            try {
                appinfo += System.Reflection.Assembly.GetEntryAssembly().FullName;
            } catch (Exception) {
                appinfo += "?fn?";
            }
            object entrypoint = null;
            try {
                entrypoint = System.Reflection.Assembly.GetEntryAssembly().EntryPoint;
            } catch (Exception) {
                appinfo += "?ep?";
            }
            if (entrypoint != null) {
                appinfo += ", has entry point\n";
            } else {
                appinfo += ", no entry point\n";   // not true for ASP.NET applications
            }
        } else {
            appinfo += "null entry\n";
        }

        // Holds Dispose's result codes: 0 invalid, 2 trial, 4 full, 6 full but close to its date;
        // -1 appears only between attempts.
        Int32 IsPublic = 0;

        string sharedLicenseKey = "";  // pick up license key string
        Object o = null;  // picking up license key string from the registry

      // The outer catch records any unexpected exception in appinfo, so control still reaches the
      // switch below with whatever code IsPublic had reached.
      try {
      try {
       appinfo += GoLayout.myVersionName + "\n";
       if (GoLayout.myVersionCallingAssembly != "") {
         appinfo += GoLayout.myVersionCallingAssembly + "\n";
       } else {
         appinfo += "null licensed assembly\n";
       }
		// first try using VersionName contents taken from the web application's generated GoLayout.VersionName assignment statement
		if (GoLayout.myVersionName.Length > 24) {
			sharedLicenseKey =  GoLayout.myVersionName;
		}
      } catch (Exception) {
      }
      // Falls back to the design-time key store only when the version-name field held no usable
      // key.
      if (sharedLicenseKey == null || sharedLicenseKey.Length == 0) {
		// next try to retrieve saved license from IDE
		try {
			sharedLicenseKey = context.GetSavedLicenseKey(type, null);
		} catch (Exception ee) {
			sharedLicenseKey = null;
			appinfo += "\n" + ee.ToString();
		}
		if (sharedLicenseKey != null) {
			appinfo += "\nsaved key: " + sharedLicenseKey + "\n";
		} else {
			appinfo += "\nnull saved key\n";
		}
		if (sharedLicenseKey == null || sharedLicenseKey.Length == 0) {
          // finally search all assemblies loaded into the current application domain or process
          // for an assembly that has previously had a license saved for this current Type.
          try {
            AppDomain myDomain = AppDomain.CurrentDomain;
            System.Reflection.Assembly[] assemblys = myDomain.GetAssemblies();
            foreach (System.Reflection.Assembly assembly in assemblys) {
              appinfo += assembly.FullName + "\n";
              try {
                sharedLicenseKey = context.GetSavedLicenseKey(type, assembly);
              } catch (Exception) {
                sharedLicenseKey = null;
              }
              // The first non-empty saved key ends the scan, so assembly load order decides which
              // key is used.
              if (sharedLicenseKey != null && sharedLicenseKey.Length > 0)
                break;
			}
		  } catch (Exception) {}
		} // if checking all assemblies
      } // if searching assemblys

      // An assembly-bound key is tried with the Rijndael mode (run 4) first, then the TripleDES
      // mode (run 0).
      if ( sharedLicenseKey != null && sharedLicenseKey.Length > 0) {
        // if we get here, there is a string that may be either a shared license key
        // or an embedded key + assembly name combination.
#pragma warning disable 618 // VS 2005 compatibility
        IsPublic = Dispose(sharedLicenseKey, 4);
        if (IsPublic < 0) {          // maybe valid, but for a different component
          IsPublic = Dispose(sharedLicenseKey, 0);
          if (IsPublic == 0)
            IsPublic = 4;
        } else if (IsPublic == 0) {
          IsPublic = Dispose(sharedLicenseKey, 0);
        }
        // Only a full result returns here; other results, such as 6, skip the registry search and
        // go to the switch, where 6 & 3 == 2 gives the beta notice.
        if (IsPublic == 4)
          return new GoLayoutLicense(sharedLicenseKey, IsPublic);
#pragma warning restore 618 // VS 2005 compatibility
      } else {

      // Reached only when no key string was found in any earlier source.
      sharedLicenseKey = "";

      // Get 'MachineName UserName' or Assembly Name combo from registry
      RegistryKey Software = null;
      // The current-user hive is checked first, and the local-machine hive only if the subkey is
      // missing there.
      try {
        Software = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                    "SOFTWARE\\Northwoods Software\\Go.NET");
      } catch (Exception) {
      }
      if (Software == null) {
        try {
          Software = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                      "SOFTWARE\\Northwoods Software\\Go.NET");
        } catch (Exception) {
        }
      }

      if (Software != null) {
        // The registry value is named after the simple name of the assembly that declares the
        // licensed type.
        string vendorname = type.Assembly.GetName().Name; // look up assembly for permanent license
        o = null;
        try {
          o = Software.GetValue(vendorname);
        } catch (Exception) {
        }
        // Only binary values are accepted, and they are re-encoded as Base64 because Dispose
        // expects Base64 text.
        if (o != null && o is Byte[]) {
          sharedLicenseKey = Convert.ToBase64String((Byte[])o);
        }
      }
#pragma warning disable 618 // VS 2005 compatibility
      // Registry keys are checked as machine/user-bound keys: run 5 (Rijndael) first, then run 1
      // (TripleDES).
      IsPublic = Dispose(sharedLicenseKey, 5);
      if (IsPublic < 0) {          // maybe valid, but for a different component
        IsPublic = Dispose(sharedLicenseKey, 1);
      } else if (IsPublic == 0) {
        IsPublic = Dispose(sharedLicenseKey, 1);
      }

      // look up an evaluation license for the assembly
      if (IsPublic == 0 && Software != null) {
        sharedLicenseKey = "";
        // For example, a type in assembly "X" is looked up under the value "X eval".
        string evalname = type.Assembly.GetName().Name + " eval";
        o = null;
        try {
          o = Software.GetValue(evalname);
        } catch (Exception) {
        }
        if (o != null && o is Byte[]) {
          sharedLicenseKey = Convert.ToBase64String((Byte[])o);
        }
        IsPublic = Dispose(sharedLicenseKey, 6);
        if (IsPublic < 0) {
          IsPublic = Dispose(sharedLicenseKey, 2);
          if (IsPublic == 0) {
            IsPublic = 2;
          }
        } else if (IsPublic == 0) {
          IsPublic = Dispose(sharedLicenseKey, 2);
        }
      }
#pragma warning restore 618 // VS 2005 compatibility

      // At design time, a full or near-date key is stored in the license context, where
      // GetSavedLicenseKey in the first branch can later find it.
      if (IsPublic >= 4 && context.UsageMode == LicenseUsageMode.Designtime) {
        context.SetSavedLicenseKey(type, sharedLicenseKey);
      }
      // At design time a license is returned whatever the result, so the designer never reaches
      // the exception below.
      if (IsPublic == 4 || context.UsageMode == LicenseUsageMode.Designtime) {
        return new GoLayoutLicense(sharedLicenseKey, IsPublic);
      }
      }
      } catch (Exception ex) {
        appinfo += "\n" + ex.ToString();
      }

      // Masking with 3 sends both 2 (trial) and 6 (near date) to the notice case; 0 and 4 go to
      // the default error.
      switch (IsPublic & 3) {
        case 2: {
          // 6 is labelled "beta" and 2 "evaluation"; the purchase line is added only for 2.
          string period = IsPublic > 4 ? "beta" : "evaluation";
          string notice = "Built using GoLayout Web for ASP.NET WebForms, version " +
            StringFloat(GoLayout.Version) + Environment.NewLine +
            "Copyright © Northwoods Software, 1998-2011.  All Rights Reserved." + Environment.NewLine +
            "This software is licensed for a limited " + period + " period." + Environment.NewLine +
            Environment.NewLine +
            "DO NOT DISTRIBUTE OR DEPLOY THIS SOFTWARE." + Environment.NewLine;
          if (IsPublic < 4) {
            notice += Environment.NewLine + "Please purchase a license at www.solravan.com" + Environment.NewLine;
          }
          // This license's key is the notice text itself, not the decrypted key string.
          return new GoLayoutLicense(notice, IsPublic);
        }
        default: {
          string message = "Built using GoLayout Web for ASP.NET WebForms, version " +
            StringFloat(GoLayout.Version) + Environment.NewLine +
            "Copyright © Northwoods Software, 1998-2011.  All Rights Reserved." + Environment.NewLine +
            "The license for this copy of GoLayout is invalid or has expired." + Environment.NewLine +
            Environment.NewLine +
            "Please purchase a license at www.solravan.com" + Environment.NewLine +
            "If you have already purchased a GoLayout development license," + Environment.NewLine +
            "  have you requested an Unlock Code for your development machine by running the GoDiagram LicenseManager?" + Environment.NewLine +
            Environment.NewLine +
            "For ASP.NET 1.1 or ASP.NET 2.0 with Web Application Projects:" + Environment.NewLine +
            "If you have already entered an Unlock Code in the LicenseManager," + Environment.NewLine +
            "  did you insert a VersionName assignment statement into your web application constructor?" + Environment.NewLine +
            "  (Generate this statement by clicking on Generate License Key button in the License Manager.)" + Environment.NewLine +
            "If you already have a GoLayout.VersionName assignment statement," + Environment.NewLine +
            "  is the license key up-to-date for this version?" + Environment.NewLine +
            "  (You need to regenerate the license key for each new major/minor version of the assembly.)" + Environment.NewLine +
            "You also cannot rename your assembly after it has been linked." + Environment.NewLine +
            Environment.NewLine +
            "For ASP.NET 2.0 with Web Site project model:" + Environment.NewLine +
            "If you have already entered an Unlock Code in the LicenseManager," + Environment.NewLine +
            "  did you build an App_Licenses.dll assembly in your Bin subdirectory?" + Environment.NewLine +
            "  (Make sure the needed components and correct FOUR-part VERSION are listed in the LICENSES.LICX file," + Environment.NewLine +
            "   and that you invoke 'Build Runtime Licenses' on the LICENSES.LICX file in the Solution Explorer.)" + Environment.NewLine +
            "If you already have built an App_Licenses.dll assembly," + Environment.NewLine +
            "  is the license key up-to-date for this version?" + Environment.NewLine +
            "  (You need to explicitly invoke 'Build Runtime Licenses' for each new major/minor version of the assembly.)" + Environment.NewLine +
            "There should not be any GoLayout.VersionName assignment statements in your web application constructor.";
          // The diagnostics gathered above go at the end so that failures can be traced on the
          // target machine.
          message += appinfo;
          // Without exceptions allowed, the caller receives null, as the LicenseProvider contract
          // expects.
          if (allowExceptions) {
            throw new LicenseException(type, instance, message);
          }
          return null;
        }
      }

    }  // GetLicense

    /// <summary>
    /// Validates one key string and returns 0 (invalid), -1 (decryption refused), 2, 4 or 6. Run
    /// values 4 and above pick Rijndael and lower ones TripleDES; run &amp; 3 == 0 selects
    /// assembly-bound key layout, any other value machine/user-bound layout. Any parse, date or
    /// decoding failure falls into the outer catch and gives 0.
    /// </summary>
    private int Dispose(string ks, int run) {
      if (ks.Length == 0)
        return 0;

      try {
        byte[] Raw;
        byte[] Key;
        byte[] Temp;
        int TempLength = 0;
        
        Raw = Convert.FromBase64String(ks);
        // The same fixed 16-byte array serves as both key and IV for either cipher.
        Key = new Byte[16] {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
        Temp = new Byte[4096];
        
        MemoryStream Source = new MemoryStream(Raw);
        CryptoStream Stream = null;
        try {
          ICryptoTransform Decryptor = null;
          if (run >= 4) {
#pragma warning disable 618  // obsolete or deprecated API warnings
            Rijndael Rinnie = new RijndaelManaged();
#pragma warning restore  618  // obsolete or deprecated API warnings
            Decryptor = Rinnie.CreateDecryptor(Key, Key);
          } else {
            TripleDES DES = new TripleDESCryptoServiceProvider();
            Decryptor = DES.CreateDecryptor(Key, Key);
          }
          Stream = new CryptoStream(Source, Decryptor, CryptoStreamMode.Read);
          // A single Read into a 4096-byte buffer, so only the first 4096 decrypted bytes at most
          // are used.
          TempLength = Stream.Read(Temp, 0, Temp.Length);
          Stream.Close();
        } catch (InvalidOperationException) {
          return -1;  // invalid
        } finally {
          if (Stream != null)
            Stream.Close();
          Source.Close();
        }

        // decode the bytes which were UTF-8 encoded...
        System.Text.Decoder dd = new System.Text.UTF8Encoding().GetDecoder();
        Char [] sd = new Char[dd.GetCharCount(Temp, 0, TempLength)];
        int sl = dd.GetChars(Temp, 0, TempLength, sd, 0);
        string S = new string(sd, 0, sl);

        // The decrypted text is a '|' separated record whose field positions are shown by the
        // index comments below.
        string [] Parts = S.Split('|');
        int Elements = Parts.Length;
        
        DateTime Today = DateTime.Today;
        CultureInfo CurrentCulture = CultureInfo.CurrentCulture;
          
        if ((run & 0x03) == 0) {  // assembly dependent license keys
          // Assembly-bound keys need at least 11 fields, so field 10 always exists here while
          // fields 11 to 14 may fall back to their defaults.
          if (Elements < 11)
            return 0;    // invalid
          string Name = Elements > 0 ? Parts[0] : "";           // 0
          string Customer = Elements > 0x01 ? Parts[0x01] : ""; // 1
          Int32 Major = Elements > 0x02 ? ParseInt(Parts[0x02]) : -1;  // 2-> -1
          Int32 Minor = Elements > 0x03 ? ParseInt(Parts[0x03]) : -1;  // 3-> -1

          string LicensedString = Elements > 0x0A ? Parts[0x0A] : "E";  // 10 // default---evaluation
          Int32 LYear = Elements > 0x0B ? ParseInt(Parts[0x0B]) : 9999;  // 11 // default---far off
          Int32 LMonth = Elements > 0x0C ? ParseInt(Parts[0x0C]) : 1;  // 12
          Int32 LDay = Elements > 0x0D ? ParseInt(Parts[0x0D]) : 1;  // 13
          Int32 EvaluationLicensedDays = Elements > 0x0E ? ParseInt(Parts[0x0E]) : 360;  // 14  // Default---360 days
          
		// The ".GoRT" assembly name is normalized to ".Go", so one key covers both names;
		// comparison ignores case.
		string myVersionAssembly2 = GoLayout.myVersionAssembly;
		myVersionAssembly2 = myVersionAssembly2.Replace(".GoRT",".Go");
		if (Customer.Length > 0 && String.Compare(Customer, myVersionAssembly2, true, CurrentCulture) != 0) {
			return 0;  // invalid
		}
		// The key's major and minor are the highest version allowed: a key for 5.2 accepts library
		// 5.1 or 4.9 but rejects 5.3 and 6.0.
		if (Major >= 0) {  // non-negative
			if (GoLayout.myVersionMajor > Major) {
				return 0;  // invalid
			}
			if (Minor >= 0) {  // non-negative
				if (GoLayout.myVersionMajor == Major) {  // incompatible minor version changes are not allowed
					if (GoLayout.myVersionMinor > Minor) {
						return 0;  // invalid
					}
				}
			}
		}
		//
		// Caller must be checked.
		//
		if (LicensedString[0] == 'E') {  // evaluation version
			return 0;
		} else if (LicensedString[0] == 'R') {  // restricted version
			// A restricted key is valid only when a calling assembly is known and its name matches
			// field 0.
			if (GoLayout.myVersionCallingAssembly == "" ||
				String.Compare(Name, GoLayout.myVersionCallingAssembly,
				true, CurrentCulture) != 0) {
				return 0;  // invalid calling assembly
			}
		}
		// An impossible date, such as month 13, throws here and ends in the outer catch as 0.
		DateTime Licensed = new DateTime(LYear, LMonth, LDay);
		// With the default 360 days, a licence date 400 days ahead gives 4, one 100 days ahead
		// gives 6, and one 5 days ahead gives 0.
		if (Today.AddDays(EvaluationLicensedDays) <= Licensed) {
			return 4;
		} else if (Today.AddDays(7.0) <= Licensed) {  // Within One Week
			return 6;
		} else {
			return 0;
		}

        } else {  // machine and user dependent license keys

          // Machine/user keys have no minimum field count; missing fields take defaults, and the
          // default date far in the past makes the date checks fail.
          string Customer = Elements > 0x01 ? Parts[0x01] : ""; // 1
          Int32 Major = Elements > 0x02 ? ParseInt(Parts[0x02]) : -1;  // 2-> -1
          Int32 Minor = Elements > 0x03 ? ParseInt(Parts[0x03]) : -1;  // 3-> -1
          // An empty machine or user field means the key is not bound to that value.
          string MachineName = Elements > 0x04 ? Parts[0x04] : "";  // 4----- name or --- empty
          string UserName = Elements > 0x05 ? Parts[0x05] : "";  // 5
          Int32 LYear = Elements > 0x06 ? ParseInt(Parts[0x06]) : 1;  // 6
          Int32 LMonth = Elements > 0x07 ? ParseInt(Parts[0x07]) : 1;  // 7
          Int32 LDay = Elements > 0x08 ? ParseInt(Parts[0x08]) : 1;  // 8
          DateTime Licensed = new DateTime(LYear, LMonth, LDay);
          string LicensedString = Elements > 0x0A ? Parts[0x0A] : "E";  // 10 // default---evaluation
          Int32 EvaluationLicensedDays = Elements > 0x0E ? ParseInt(Parts[0x0E]) : 360;  // 14  // Default---360 days

		  string myVersionAssembly2 = GoLayout.myVersionAssembly;
		  myVersionAssembly2 = myVersionAssembly2.Replace(".GoRT",".Go");
		  if (Customer.Length > 0 && String.Compare(Customer, myVersionAssembly2, true, CurrentCulture) != 0) {
			return 0;  // invalid
		  }
		  if (Major >= 0) {  // non-negative
			if (GoLayout.myVersionMajor > Major) {
				return 0;  // invalid
			}
			if (Minor >= 0) {  // non-negative minor version numbers is allowed
				if (GoLayout.myVersionMajor == Major) {  // incompatible minor version changes are not allowed
					if (GoLayout.myVersionMinor > Minor) {
						return 0;  // invalid
					}
				}
			}
		  }
		  // if MY machinename exists, but doesn't match the license
		  if (MachineName.Length > 0 && String.Compare( Environment.MachineName, MachineName, true, CurrentCulture) != 0) {
			return 0;  // invalid
		  }
		  // if MY username exists, but doesn't match the license
		  if (UserName.Length > 0 && String.Compare( Environment.UserName, UserName, true, CurrentCulture) != 0) {
            return 0;  // invalid
		  }
		  // Only 'B' keys can give a full result; any other marker gives at most the trial code 2.
		  if (LicensedString[0] == 'B') {
			if (Today.AddDays(EvaluationLicensedDays) <= Licensed)
				return 4;
			else if (Today.AddDays(7.0) <= Licensed) {  // Within One Week
				return 6;
			} else {
				return 0;
			}
		  } else { // marginal and expired cases
			// A non-'B' key with at least a week left gives 2; otherwise control falls through to
			// the final return 0.
			if (Today.AddDays(7.0) <= Licensed) {  // Within One Week
				return 2;
			}
		  }
		}
      
      } catch (Exception) {
      }
			
			
      // Also reached after any exception caught above, so a malformed key counts as invalid, never
      // as an error.
      return 0;

    }  // Dispose

    /// <summary>
    /// The License object handed back to callers; it only carries a key string, which may be a real
    /// key or a notice text.
    /// </summary>
    [Serializable]
    internal sealed class GoLayoutLicense : License, System.Runtime.Serialization.ISerializable {
        private string myKey;

	    /// <summary>
	    /// The result code c is accepted but not stored.
	    /// </summary>
	    internal GoLayoutLicense(string key, Int32 c) {
            myKey = key;
	    }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public override void Dispose() {
	    }

        /// <summary>
        /// Serialization constructor; it restores the key under the same "myKey" name that
        /// GetObjectData writes.
        /// </summary>
        internal GoLayoutLicense( System.Runtime.Serialization.SerializationInfo info,
                                 System.Runtime.Serialization.StreamingContext context) {
			myKey = (string)info.GetValue("myKey", typeof(string));
		}

		[System.Security.SecurityCritical]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                                  System.Runtime.Serialization.StreamingContext context) {
			info.AddValue( "myKey", myKey);
		}
        
        /// <summary>
        /// Returns whatever string the constructor received, so for trial licenses this is the
        /// notice text.
        /// </summary>
        public override string LicenseKey {
            get {
                return myKey;
            }
        }
    }
} //GoLayoutLicenseProvider

}
