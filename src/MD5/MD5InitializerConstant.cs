/*
 * Holds the four standard MD5 initial state words as uint values.
 */
namespace MD5 {
public enum MD5InitializerConstant : uint {
  A = 0x67452301,
  /// <summary>
  /// The uint backing lets 0xefcdab89 exceed the int range.
  /// </summary>
  B = 0xefcdab89,
  C = 0x98badcfe,
  D = 0x10325476
}
}
