/*
 * Describes a printer type by a byte Id, a name and a group; Format.PrinterType holds a byte of
 * the same type.
 */
using System;


namespace CADConnect.Models
{
    public class PrinterType
    {
        /**
         * Id
         */
        public byte Id { get; set; }
        /**
         * Printer Type Name
         */
        public string Name { get; set; }
        /**
         * Printer Group
         */
        public string PrinterGroup { get; set; }
    }
}
