using System;
using System.Collections.Generic;

namespace Northwoods.Go.Pdf
{
    /// <summary>
    /// See <see href="https://www.adobe.com/content/dam/acom/en/devnet/acrobat/pdfs/pdf_reference_1-7.pdf">the Pdf Reference manual</see>,
    /// <c>DocumentInformationDictionary</c> for precise documentation of this class.
    /// </summary>
    public class GoPdfMetadata
    {
        /// <summary>
        /// Every field is public and unchecked; null or empty values are left for the writer to
        /// handle, and both dates default to the time of construction.
        /// </summary>
        public string Title;
        public List<string> Author;
        public DateTime DateCreated = DateTime.Now;
        public DateTime DateModified = DateTime.Now;
        public string Producer;
        public string Subject;
    }
}
