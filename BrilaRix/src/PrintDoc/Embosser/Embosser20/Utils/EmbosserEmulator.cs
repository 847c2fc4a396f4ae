/*
 * Fakes embosser replies without reading the request. About 40 of every 100 calls return NACK, "NO
 * READY" and CR, which MakeReadable turns into the connection's not-ready text; the rest return
 * ACK and CR.
 */
using System;
using System.IO.Ports;
using BrilaRix.PrintDoc.Embosser.Model;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.Utils {
  public static class EmbosserEmulator {

    private static readonly Random _random = new Random((int)DateTime.Now.Ticks);
    private static readonly string _ack = new string(new [] {EmbosPrint.CHAR_ACK, EmbosPrint.CHAR_CR});
    private static readonly string _notReady = new string(new[] {EmbosPrint.CHAR_NACK, 'N', 'O', ' ', 'R', 'E', 'A', 'D', 'Y', EmbosPrint.CHAR_CR});
    private static readonly string _badForm = new string(new[] { EmbosPrint.CHAR_NACK, 'B', 'A', 'D', ' ', 'F', 'O', 'R', 'M', EmbosPrint.CHAR_CR });

    public static string GetResponse(string request) {
      if (_random.Next(100) < 40) {
        return _notReady;
      }
      return _ack;
    }

  }
}
