using System;
using System.Diagnostics;
using System.IO;

// The window tests share one GDI+ (libgdiplus is not safe for text work on two threads at once).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Runs a program of the kit as its own process (Mono runs a .exe) and returns what it printed.
static class Programs {
  public static string Dir => AppDomain.CurrentDomain.BaseDirectory;

  public static string Run(string exe, string args, out string error) {
    var info = new ProcessStartInfo(exe, args) {
      UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
    };
    using (var p = Process.Start(info)) {
      var err = p.StandardError.ReadToEndAsync();
      string output = p.StandardOutput.ReadToEnd();
      p.WaitForExit();
      error = err.Result;
      return output;
    }
  }

  public static string TempFolder() {
    string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    Directory.CreateDirectory(dir);
    return dir;
  }
}

// Drives a form of the kit as its program does, from a test.
static class Forms {
  const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

  // Runs the form's constructor until the layout licence check refuses it, and returns the form
  // as the constructor left it there.
  public static T ConstructUntilLicenceCheck<T>() where T : System.Windows.Forms.Form {
    var form = (T)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(T));
    var e = Xunit.Assert.Throws<System.Reflection.TargetInvocationException>(() => typeof(T).GetConstructor(Type.EmptyTypes).Invoke(form, null));
    Xunit.Assert.IsType<System.ComponentModel.LicenseException>(e.InnerException);
    return form;
  }

  public static object Field(object obj, string name) {
    return obj.GetType().GetField(name, Any).GetValue(obj);
  }

  public static object Get(object obj, string name) {
    return obj.GetType().GetProperty(name, Any).GetValue(obj, null);
  }

  public static void Set(object obj, string name, object value) {
    obj.GetType().GetProperty(name, Any).SetValue(obj, value, null);
  }

  public static object Call(object obj, string name, params object[] args) {
    return obj.GetType().GetMethod(name, Any).Invoke(obj, args);
  }

  // A mouse event at a document point of the view.
  public static void Mouse(Northwoods.Go.GoView view, string name, System.Drawing.PointF doc, int delta = 0) {
    var p = view.ConvertDocToView(doc);
    typeof(System.Windows.Forms.Control).GetMethod(name, Any).Invoke(view, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, p.X, p.Y, delta) });
  }

  // Runs action, closing each window that it opens (message boxes, file dialogs) as soon as the
  // window waits for the user (after seen looks at it); returns how many were closed.
  public static int WithDialogsClosed(Action action, Action<System.Windows.Forms.Form> seen = null) {
    var before = new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms);
    int closed = 0;
    EventHandler close = (s, e) => {
      foreach (System.Windows.Forms.Form f in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
        if (!before.Contains(f) && f.Visible) { closed++; seen?.Invoke(f); f.Close(); }
    };
    System.Windows.Forms.Application.Idle += close;
    try { action(); } finally { System.Windows.Forms.Application.Idle -= close; }
    return closed;
  }

  public static void Click(Northwoods.Go.GoView view, System.Drawing.PointF doc) {
    Mouse(view, "OnMouseDown", doc);
    Mouse(view, "OnMouseUp", doc);
  }
}
