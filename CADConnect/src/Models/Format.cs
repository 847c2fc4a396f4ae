using System;


namespace CADConnect.Models
{
    public class Format
    {
        /**
         * Id
         */
        public int Id { get; set; }
        /**
         * Format Name
         */
        public string Name { get; set; }
        /**
         * Format Label Height
         */
        public double LabelHeight { get; set; }
        /**
         * Format Label Width
         */
        public double LabelWidth { get; set; }
        /**
         * Printer Type Id
         */
        public byte PrinterType { get; set; }
        /// <summary>
        /// Height comes first, and both values have two decimals: 12.5 by 40 gives "(12.50 x
        /// 40.00)".
        /// </summary>
        public string LabelSize => string.Format("({0:0.00} x {1:0.00})", LabelHeight, LabelWidth);
    }
}
