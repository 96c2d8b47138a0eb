/*
 * Builds a fixed table of paper sizes when the type is first used, converting millimetre
 * dimensions to hundredths of an inch, and hands them out by name. When a PrintDocument is given,
 * GetPaperSize prefers the printer's own PaperSize entry with the same width and height. It also
 * converts between pixels at 96 per inch and hundredths of an inch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Printing;

namespace PellaRa.BridaRa.Reports
{
    public static class PaperSizeHelper
    {
        /// <summary>
        /// Pixel density assumed by both conversion methods, so 96 pixels equal 100 hundredths of
        /// an inch.
        /// </summary>
        public static readonly int DPI = 96; // 1 inch = 96 pixel
        /// <summary>
        /// Keyed by paper name and filled only by the static constructor.
        /// </summary>
        static Dictionary<string, PaperSize> _availablePaperSizes = new Dictionary<string, PaperSize>();
        static PaperSizeHelper()
        {
            // Each name here needs a matching branch in CreateCustomPaperSize, and no name may
            // repeat. Otherwise the static constructor throws and every later use of the type
            // fails with TypeInitializationException.
            foreach (string paperName in new string[]{"A4" ,PaperNames.A4V.ToString(), "A5", "B5", PaperNames.R3A4.ToString()})
            {
                _availablePaperSizes.Add(paperName, CreateCustomPaperSize(paperName));
            }
        }

        /// <summary>
        /// Return PaperSize Instance, matched against the printer's paper sizes when a document is given.
        /// The PaperSize use Inch Unit(1/100英寸).
        /// Reference from: http://msdn.microsoft.com/library/default.asp?url=/library/en-us/winui/winui/windowsuserinterface/printingandprintpreview/printingreference/paperkind.asp
        /// </summary>
        public static PaperSize GetPaperSize(string paperName, PrintDocument pd = null)
        {
            PaperSize ps = null;
            // An unknown name throws NotSupportedException instead of returning null.
            if (_availablePaperSizes.ContainsKey(paperName))
            {
                ps = _availablePaperSizes[paperName];
            }
            else
            {
                throw new NotSupportedException("paperName=" + paperName);
            }

            if (pd != null)
            {
                // The match is exact on both dimensions in hundredths of an inch. A landscape size
                // such as A4V (1169 x 827) only matches a printer entry listed with those
                // dimensions in that order.
                PaperSize printerPaperSize = pd.PrinterSettings.PaperSizes.OfType<PaperSize>().FirstOrDefault(x => x.Width == ps.Width && x.Height == ps.Height);
                if (printerPaperSize != null)
                {
                    // The printer's own entry is returned so its name and kind are the ones the
                    // printer reports.
                    return printerPaperSize;
                }
            }

            return ps;
        }

        public static float PixelToPercentInch(float pixel)
        {
            // For example, 48 pixels * 100 / 96 = 50 hundredths of an inch.
            return pixel * 100 / DPI;
        }

        public static float PercentInchToPixel(float percentInch)
        {
            // For example, 50 hundredths * 96 / 100 = 48 pixels.
            return percentInch * DPI / 100;
        }

        # region PaperSize
        /// <summary>
        /// Create a new PaperSize instance.
        /// </summary>
        static PaperSize CreateCustomPaperSize(string paperName)
        {
            System.Drawing.Size size;
            // Sizes are width x height in millimetres.
            if (paperName == "A4")
            {
                size = new System.Drawing.Size(210, 297);
            }
            else if (paperName == PaperNames.A4V.ToString())
            {
                // A4V is A4 with width and height swapped.
                size = new System.Drawing.Size(297, 210);
            }
            else if (paperName == "A5")
            {
                size = new System.Drawing.Size(148, 210);
            }
            else if (paperName == "B5")
            {
                size = new System.Drawing.Size(176, 250);
            }
            else if (paperName == PaperNames.R3A4.ToString())
            {
                size = new System.Drawing.Size(99, 210);
            }
            else
            {
                throw new NotSupportedException("paperName=" + paperName);
            }

            // Rounded to whole hundredths. A4 gives 210 / 25.4 = 8.2677 -> 827 and 297 / 25.4 =
            // 11.693 -> 1169.
            PaperSize paperSize = new PaperSize
            (
                paperName,
                (int)Math.Round(MillimetreToInch(size.Width) * 100),
                (int)Math.Round(MillimetreToInch(size.Height) * 100)
            );

            return paperSize;
        }

        public static float MillimetreToInch(float millimetres)
        {
            const float millimetresPerInch = 25.4f;
            return millimetres / millimetresPerInch;
        }
        #endregion
    }
}
