// Stand-in for Lidgren.Network's NetBitWriter: reads bits (least significant first) straight from a byte array.
namespace Lidgren.Network
{
    public static class NetBitWriter
    {
        /// <summary>Reads up to 8 bits starting at a bit offset.</summary>
        public static byte ReadByte(byte[] fromBuffer, int numberOfBits, int readBitOffset)
        {
            return (byte)ReadBits(fromBuffer, numberOfBits, readBitOffset);
        }

        internal static ulong ReadBits(byte[] fromBuffer, int numberOfBits, int readBitOffset)
        {
            ulong value = 0;
            if ((readBitOffset & 7) == 0 && (numberOfBits & 7) == 0)
            {
                var index = readBitOffset >> 3;
                for (var i = 0; i < numberOfBits; i += 8)
                {
                    value |= (ulong)fromBuffer[index++] << i;
                }
                return value;
            }
            for (var i = 0; i < numberOfBits; i++)
            {
                var bit = readBitOffset + i;
                if ((fromBuffer[bit >> 3] & (1 << (bit & 7))) != 0)
                {
                    value |= 1UL << i;
                }
            }
            return value;
        }
    }
}
