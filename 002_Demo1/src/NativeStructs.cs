/*
 * Mirror the Win32 CHARRANGE, FORMATRANGE and RECT layouts field for field, with FORMATRANGE
 * embedding RECT and CHARRANGE in order.
 */
using System;

namespace Demo1 {
    internal struct CHARRANGE {
        public int cpMin;
        public int cpMax;
    }

    internal struct FORMATRANGE {
        public IntPtr hdc;
        public IntPtr hdcTarget;
        public RECT rc;
        public RECT rcPage;
        public CHARRANGE chrg;
    }

    internal struct RECT {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
