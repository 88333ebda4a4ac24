/*
 * Builds PDF objects and writes them as text through caller-supplied delegates. PDFDictionary
 * keeps ordered key/value pairs and writes itself either inline or as a numbered obj block.
 * PDFStream adds a payload, which EnsureCompression can replace with zlib-wrapped deflate data;
 * Serialize then adds the Length key and writes the dictionary, body and trailer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Northwoods.Go.Pdf
{
    internal abstract class PDFObject
    {
        /// <summary>
        /// The length is passed because a MemoryStream's buffer may be longer than the data it
        /// holds.
        /// </summary>
        public delegate void writebytes(byte[] b, long len);
        public delegate void writestring(string s);

        /// <summary>
        /// True means the object is written inline inside its parent dictionary; false means it is
        /// written as a numbered block that parents reference by ObjNum.
        /// </summary>
        public bool IsDirect;

        public int ObjNum = -1;
        public int Index = -1;

        public abstract void Serialize(writestring ws, writebytes wb);
    }

    internal class SimpleObject : PDFObject
    {
        public object Value;
        public SimpleObject(object Value)
        {
            this.Value = Value;
        }
        /// <summary>
        /// Always writes the numbered form, whatever IsDirect says.
        /// </summary>
        public override void Serialize(writestring ws, writebytes wb)
        {
            ws(String.Format("{0} 0 obj\r\n{1}\r\nendobj\r\n", ObjNum, Resources.ToString(Value)));
        }
    }
    internal class PDFDictionary : PDFObject
    {
        public List<Pair> Data;

        public PDFDictionary()
        {
            Data = new List<Pair>();
        }
        /// <summary>
        /// A repeated key is added again, and both copies are written.
        /// </summary>
        public void AddKey(string Key, object o)
        {
            Pair p = new Pair() { Key = Key, Value = o };
            Data.Add(p);
        }

        public bool IsEmpty()
        {
            return (Data.Count == 0);
        }
        public struct Pair
        {
            public string Key;
            public object Value;
            public void Serialize(writestring ws, writebytes wb)
            {
                ws(String.Format("/{0} ", Key));
                // Non-direct PDFObject values become N 0 R references through Resources.ToString.
                // Strings are written as given, so a name value must carry its own slash.
                if (Value is PDFObject && (Value as PDFObject).IsDirect)
                {
                    (Value as PDFObject).Serialize(ws, wb);
                }
                else
                {
                    // No separator is needed after the value, since the next key's slash delimits
                    // it, as in /Filter /FlateDecode/Length 40.
                    ws(Resources.ToString(Value));
                }
            }
        }
        public override void Serialize(writestring ws, writebytes wb)
        {
            if (IsDirect)
            {
                ws("<<");
            }
            else
            {
                ws(String.Format("{0} 0 obj\r\n<<", ObjNum));
            }
            foreach (Pair p in Data)
            {
                p.Serialize(ws,wb);
            }
            if (IsDirect)
            {
                ws(">>");
            }
            else
            {
                ws(">>\r\nendobj\r\n");
            }
        }
    }

    internal class PDFStream : PDFDictionary
    {
        private object StreamData;
        public PDFStream(string s) { StreamData = s; }
        public PDFStream(StringBuilder sb) { StreamData = sb; }
        public PDFStream(MemoryStream ms) { StreamData = ms; }
        public PDFStream(byte[] b) { StreamData = b; }
        /// <summary>
        /// An existing Filter key makes this return untouched, so the payload is compressed at most
        /// once.
        /// </summary>
        public void EnsureCompression()
        {
            foreach (Pair p in Data)
            {
                if (p.Key == "Filter") return;
            }
            AddKey("Filter",@"/FlateDecode");
            MemoryStream source;  byte[] arr;
            if (StreamData is MemoryStream)
            {
                source = StreamData as MemoryStream;
                // Only the written bytes are checksummed and compressed, read from the start.
                arr = source.ToArray();
                source = new MemoryStream(arr);
            }            
            else if (StreamData is byte[])
            {
                arr = StreamData as byte[];
                source = new MemoryStream(arr);
            }
            else
            {
                // Text payloads are ASCII-encoded, so characters outside that range become
                // question marks.
                arr = System.Text.Encoding.ASCII.GetBytes(StreamData.ToString());
                source = new MemoryStream(arr);
            }

            //compress it

            System.IO.Compression.DeflateStream CompressionStream;

            MemoryStream dest = new MemoryStream();

            //deflate with zlib header and adler-32 checksum.
            dest.WriteByte(120);
            // 120 selects deflate with a 32 KB window, and 120 * 256 + 1 = 30721 = 31 * 991, which
            // passes the zlib header check.
            dest.WriteByte(1);

            // leaveOpen lets Close flush the deflate data while dest stays open for the checksum.
            CompressionStream = new System.IO.Compression.DeflateStream(dest, System.IO.Compression.CompressionMode.Compress, true);
            byte[] buffer = new byte[1024];
            int len;
            while ((len = source.Read(buffer, 0, buffer.Length)) > 0)
                CompressionStream.Write(buffer, 0, len);
            CompressionStream.Close();

            byte[] bytes = BitConverter.GetBytes(Adler32(arr));
            // The checksum covers the uncompressed bytes and is written big-endian, which
            // reversing BitConverter's bytes gives on a little-endian machine.
            for (int i = 0; i < bytes.Length; i++) dest.WriteByte(bytes[bytes.Length - (i + 1)]);

            StreamData = dest;


        }
        /// <summary>
        /// For the single byte 97, a = 98 and b = 98, giving (98 &lt;&lt; 16) + 98 = 6422626; 65521
        /// is the largest prime below 65536.
        /// </summary>
        private uint Adler32(byte[] bytes)
        {
            uint a = 1; //as per spec, 
            uint b = 0;

            foreach (byte by in bytes)
            {
                a = (a + (uint)by) % 65521;
                b = (b + a) % 65521;
            }

            return ((b << 16) + a);
        }
        public bool IsBinary { get { return (StreamData is MemoryStream || StreamData is byte[]); } }
        public override void Serialize(writestring ws, writebytes wb)
        {
            long len = -1;
            if (StreamData is string)
                len = (StreamData as string).Length;
            else if (StreamData is StringBuilder)
                len = (StreamData as StringBuilder).Length;
            else if (StreamData is MemoryStream)
                len = (StreamData as MemoryStream).Length;
            else if (StreamData is byte[])
                len = (StreamData as byte[]).Length;

            // Added on every call, after any Filter key.
            AddKey("Length", len);

            StringBuilder sb = new StringBuilder();
            base.Serialize(s => sb.Append(s), null);
            // The numbered form ends in endobj\r\n; cutting it leaves the obj header and
            // dictionary for the stream body to follow.
            sb.Remove(sb.Length - 8, 8);  //remove "endobj\r\n"
            ws(sb.ToString());


            ws("stream\r\n");

            // For a MemoryStream, len limits the write to the bytes actually stored in GetBuffer's
            // array.
            if (StreamData is string) ws(StreamData as string);
            else if (StreamData is StringBuilder) ws(StreamData.ToString());
            else if (StreamData is MemoryStream) wb((StreamData as MemoryStream).GetBuffer(), len);
            else wb(StreamData as byte[], len);


            ws("\r\nendstream\r\nendobj\r\n");
        }
    }
}
