/*
 * Marks this display-name item type as holding an unsigned 32-bit value.
 */
using System;

namespace Calrito.Opc.Client.Model
{
  public class CheckableUint : CheckableDisplayName<UInt32>
  {
  }
}
