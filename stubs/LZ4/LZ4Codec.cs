// Stand-in for the lz4-net LZ4Codec (namespace LZ4): block encode/decode handed on to K4os.Compression.LZ4.
namespace LZ4
{
    public static class LZ4Codec
    {
        /// <summary>Compresses a block; returns the compressed length, or 0 or less when it does not fit the output.</summary>
        public static int Encode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength)
        {
            return K4os.Compression.LZ4.LZ4Codec.Encode(input, inputOffset, inputLength, output, outputOffset, outputLength);
        }

        /// <summary>Decompresses a block; returns the decompressed length, negative when the block is corrupt.
        /// knownOutputLength says the caller expects exactly outputLength bytes (it compares the result).</summary>
        public static int Decode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength, bool knownOutputLength)
        {
            return K4os.Compression.LZ4.LZ4Codec.Decode(input, inputOffset, inputLength, output, outputOffset, outputLength);
        }
    }
}
