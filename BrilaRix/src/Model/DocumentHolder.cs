/*
 * Holds a document's raw bytes in a serializable container object.
 */
using System;

namespace BrilaRix.Model
{
  [Serializable]
  public class DocumentHolder
  {
    /// <summary>
    /// Null until assigned; the setter keeps the caller's array reference.
    /// </summary>
    public byte[] Document { get; set; }
  }
}
