// Stand-in for Lidgren.Network's NetBuffer: a bit-packed little-endian buffer with a write length and a separate read position (both in bits).
using System;
using System.Text;

namespace Lidgren.Network
{
    /// <summary>
    /// Values are packed least significant bit first into a byte array that grows on demand. Writes
    /// append at LengthBits, and reads advance a separate Position. A read that would go past
    /// LengthBits throws InvalidOperationException. A string is written as a 7-bit variable-length
    /// UTF-8 byte count followed by its bytes.
    /// </summary>
    public class NetBuffer
    {
        private const int DefaultCapacity = 16;

        private byte[] data;
        private int bitLength;
        private long readPosition;

        public NetBuffer()
        {
            data = new byte[DefaultCapacity];
        }

        internal NetBuffer(int initialCapacity)
        {
            data = new byte[Math.Max(initialCapacity, 1)];
        }

        /// <summary>The underlying storage; may be longer than LengthBytes.</summary>
        public byte[] Data
        {
            get { return data; }
            // A null value is replaced here by a new 16-byte array, whereas Lidgren stores the
            // value as given.
            set { data = value ?? new byte[DefaultCapacity]; }
        }

        /// <summary>Number of bits written.</summary>
        public int LengthBits
        {
            get { return bitLength; }
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException("value");
                EnsureBitCapacity(value);
                bitLength = value;
            }
        }

        /// <summary>Number of bytes written (rounded up).</summary>
        public int LengthBytes
        {
            get { return (bitLength + 7) >> 3; }
            set { LengthBits = value * 8; }
        }

        /// <summary>Read position in bits.</summary>
        public long Position
        {
            get { return readPosition; }
            set { readPosition = value; }
        }

        /// <summary>Read position in whole bytes.</summary>
        public int PositionInBytes
        {
            get { return (int)(readPosition / 8); }
        }

        #region bit plumbing

        private void EnsureBitCapacity(int bits)
        {
            var bytes = (bits + 7) >> 3;
            if (data.Length < bytes)
            {
                var newData = new byte[Math.Max(bytes, data.Length * 2)];
                Buffer.BlockCopy(data, 0, newData, 0, data.Length);
                data = newData;
            }
        }

        private void WriteBits(ulong value, int numberOfBits)
        {
            EnsureBitCapacity(bitLength + numberOfBits);
            if ((bitLength & 7) == 0 && (numberOfBits & 7) == 0)
            {
                var index = bitLength >> 3;
                for (var i = 0; i < numberOfBits; i += 8)
                {
                    data[index++] = (byte)(value >> i);
                }
            }
            else
            {
                for (var i = 0; i < numberOfBits; i++)
                {
                    var bit = bitLength + i;
                    var mask = (byte)(1 << (bit & 7));
                    if (((value >> i) & 1UL) != 0)
                    {
                        data[bit >> 3] |= mask;
                    }
                    else
                    {
                        data[bit >> 3] &= (byte)~mask;
                    }
                }
            }
            bitLength += numberOfBits;
        }

        private ulong ReadBits(int numberOfBits)
        {
            if (readPosition + numberOfBits > bitLength)
            {
                throw new InvalidOperationException(string.Format(
                    "Trying to read past the buffer size - {0} bits at position {1} of {2}", numberOfBits, readPosition, bitLength));
            }
            var value = NetBitWriter.ReadBits(data, numberOfBits, (int)readPosition);
            readPosition += numberOfBits;
            return value;
        }

        /// <summary>
        /// This is internal and returns nothing here, whereas Lidgren's WriteVariableUInt32 is
        /// public and returns the number of bytes it wrote.
        /// </summary>
        internal void WriteVariableUInt32(uint value)
        {
            do
            {
                var b = (byte)(value & 0x7f);
                value >>= 7;
                if (value != 0) b |= 0x80;
                Write(b);
            } while (value != 0);
        }

        internal uint ReadVariableUInt32()
        {
            uint result = 0;
            var shift = 0;
            while (true)
            {
                var b = ReadByte();
                result |= (uint)(b & 0x7f) << shift;
                if ((b & 0x80) == 0) return result;
                shift += 7;
                if (shift > 28) throw new InvalidOperationException("Bad variable-length integer");
            }
        }

        #endregion

        #region Write

        public void Write(bool value) { WriteBits(value ? 1UL : 0UL, 1); }
        public void Write(byte value) { WriteBits(value, 8); }
        public void Write(sbyte value) { WriteBits((byte)value, 8); }
        public void Write(short value) { WriteBits((ushort)value, 16); }
        public void Write(ushort value) { WriteBits(value, 16); }
        public void Write(int value) { WriteBits((uint)value, 32); }
        public void Write(uint value) { WriteBits(value, 32); }
        public void Write(long value) { WriteBits((ulong)value, 64); }
        public void Write(ulong value) { WriteBits(value, 64); }
        public void Write(float value) { WriteBits((uint)BitConverter.SingleToInt32Bits(value), 32); }
        public void Write(double value) { WriteBits((ulong)BitConverter.DoubleToInt64Bits(value), 64); }

        /// <summary>Writes a string as a variable-length byte count and its UTF-8 bytes; null is written as empty.</summary>
        public void Write(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                WriteVariableUInt32(0);
                return;
            }
            var bytes = Encoding.UTF8.GetBytes(value);
            WriteVariableUInt32((uint)bytes.Length);
            Write(bytes);
        }

        public void Write(byte[] source)
        {
            if (source == null) throw new ArgumentNullException("source");
            Write(source, 0, source.Length);
        }

        public void Write(byte[] source, int offsetInBytes, int numberOfBytes)
        {
            if (source == null) throw new ArgumentNullException("source");
            if ((bitLength & 7) == 0)
            {
                EnsureBitCapacity(bitLength + numberOfBytes * 8);
                Buffer.BlockCopy(source, offsetInBytes, data, bitLength >> 3, numberOfBytes);
                bitLength += numberOfBytes * 8;
            }
            else
            {
                for (var i = 0; i < numberOfBytes; i++)
                {
                    WriteBits(source[offsetInBytes + i], 8);
                }
            }
        }

        #endregion

        #region Read

        public bool ReadBoolean() { return ReadBits(1) != 0; }
        public byte ReadByte() { return (byte)ReadBits(8); }
        public sbyte ReadSByte() { return (sbyte)(byte)ReadBits(8); }
        public short ReadInt16() { return (short)(ushort)ReadBits(16); }
        public ushort ReadUInt16() { return (ushort)ReadBits(16); }
        public int ReadInt32() { return (int)(uint)ReadBits(32); }
        public uint ReadUInt32() { return (uint)ReadBits(32); }
        public long ReadInt64() { return (long)ReadBits(64); }
        public ulong ReadUInt64() { return ReadBits(64); }
        public float ReadSingle() { return BitConverter.Int32BitsToSingle((int)(uint)ReadBits(32)); }
        public double ReadDouble() { return BitConverter.Int64BitsToDouble((long)ReadBits(64)); }

        public string ReadString()
        {
            var length = (int)ReadVariableUInt32();
            if (length == 0) return string.Empty;
            var bytes = ReadBytes(length);
            return Encoding.UTF8.GetString(bytes);
        }

        public byte[] ReadBytes(int numberOfBytes)
        {
            if (numberOfBytes < 0) throw new ArgumentOutOfRangeException("numberOfBytes");
            if (readPosition + numberOfBytes * 8L > bitLength)
            {
                throw new InvalidOperationException(string.Format(
                    "Trying to read past the buffer size - {0} bytes at position {1} of {2} bits", numberOfBytes, readPosition, bitLength));
            }
            var result = new byte[numberOfBytes];
            if ((readPosition & 7) == 0)
            {
                Buffer.BlockCopy(data, (int)(readPosition >> 3), result, 0, numberOfBytes);
                readPosition += numberOfBytes * 8L;
            }
            else
            {
                for (var i = 0; i < numberOfBytes; i++)
                {
                    result[i] = ReadByte();
                }
            }
            return result;
        }

        #endregion
    }
}
