/*
 * Holds one indexed, named item for PDF output, with an isOverPeak flag (default true) and a
 * drawing colour (default black). Both constructors set index and name, and the three-argument one
 * also sets the flag.
 */
using PdfSharp.Drawing;
using UnityEngine;

namespace PritaTix.client
{
    public class PDFThresholdItem
    {
        public int index = -1;
        public string name = "Item";
        public bool isOverPeak = true;
        public XColor xColor = XColor.FromArgb(0, 0, 0);
        public PDFThresholdItem(int index, string name)
        {
            this.index = index;
            this.name = name;
        }

        public PDFThresholdItem(int index, string name, bool isOverPeak)
        {

            this.index = index;
            this.name = name;
            this.isOverPeak = isOverPeak;
        }


    }
}
