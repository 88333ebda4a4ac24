// Stand-in for the help viewer's content manager that 013 InstallHelp starts: it installs
// nothing, it only prints the arguments it was given, one a line.
using System;

namespace HlpCtntMgr {
    class Program {
        static void Main(string[] args) {
            foreach (string s in args) {
                Console.WriteLine(s);
            }
        }
    }
}
