using System;
using System.IO;

using SharpCompress.Common;
using SharpCompress.Compressors.LZMA;

namespace SkyVuEngine.Core.Compress
{
    public static class Compression
    {
        /// <summary>
        /// Reads the .lzma format: 5 property bytes, the 8-byte length of the data, then the LZMA
        /// stream. Corrupt data leaves output empty, so that the caller sees no data.
        /// </summary>
        public static void DecompressFileLZMA(Stream input, Stream output)
        {
            byte[] properties = new byte[5];
            input.ReadExactly(properties);
            byte[] length = new byte[8];
            input.ReadExactly(length);

            using (LzmaStream lzma = new LzmaStream(properties, input, input.Length - input.Position, BitConverter.ToInt64(length, 0)))
            {
                try
                {
                    lzma.CopyTo(output);
                }
                catch (SharpCompressException)
                {
                    output.SetLength(0);
                }
            }
        }
    }
}
