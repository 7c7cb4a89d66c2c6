// Stand-in for Lidgren.Network's NetEncryption and NetXtea: XTEA block encryption of a message's bytes in place.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Lidgren.Network
{
    public abstract class NetEncryption
    {
        protected NetEncryption(NetPeer peer)
        {
            Peer = peer;
        }

        public NetPeer Peer { get; private set; }

        /// <summary>Encrypts the message's written bytes in place.</summary>
        public abstract bool Encrypt(NetOutgoingMessage msg);

        /// <summary>Decrypts the message's bytes in place and rewinds it for reading.</summary>
        public abstract bool Decrypt(NetIncomingMessage msg);
    }

    /// <summary>
    /// XTEA with 32 rounds over 8-byte blocks. The written length (in bits) is kept, unencrypted, in 4 trailing bytes.
    /// </summary>
    public sealed class NetXtea : NetEncryption
    {
        private const int BlockSize = 8;
        private const int Rounds = 32;
        private const uint Delta = 0x9E3779B9;

        private readonly uint[] sum0 = new uint[Rounds];
        private readonly uint[] sum1 = new uint[Rounds];

        public NetXtea(NetPeer peer, byte[] key) : base(peer)
        {
            if (key == null || key.Length < 16) throw new ArgumentException("Key must be at least 16 bytes", "key");
            var k = new uint[4];
            for (var i = 0; i < 4; i++)
            {
                k[i] = GetUInt32(key, i * 4);
            }
            uint sum = 0;
            for (var i = 0; i < Rounds; i++)
            {
                sum0[i] = sum + k[sum & 3];
                sum += Delta;
                sum1[i] = sum + k[(sum >> 11) & 3];
            }
        }

        /// <summary>The key is the SHA-256 hash of the string's UTF-8 bytes (first 16 bytes).</summary>
        public NetXtea(NetPeer peer, string key) : this(peer, HashKey(key))
        {
        }

        private static byte[] HashKey(string key)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
            }
        }

        public override bool Encrypt(NetOutgoingMessage msg)
        {
            var bitLength = msg.LengthBits;
            var blocks = (msg.LengthBytes + BlockSize - 1) / BlockSize;
            var plain = new byte[blocks * BlockSize];
            Buffer.BlockCopy(msg.Data, 0, plain, 0, msg.LengthBytes);

            msg.LengthBits = 0;
            var block = new byte[BlockSize];
            for (var i = 0; i < blocks; i++)
            {
                EncryptBlock(plain, i * BlockSize, block);
                msg.Write(block);
            }
            msg.Write((uint)bitLength);
            return true;
        }

        public override bool Decrypt(NetIncomingMessage msg)
        {
            var length = msg.LengthBytes - 4;
            if (length < 0 || length % BlockSize != 0)
            {
                return false;
            }
            var data = msg.Data;
            var bitLength = (int)GetUInt32(data, length);
            if (bitLength > length * 8)
            {
                return false;
            }
            var plain = new byte[length];
            for (var i = 0; i < length; i += BlockSize)
            {
                DecryptBlock(data, i, plain, i);
            }
            msg.LengthBits = 0;
            msg.Write(plain);
            msg.LengthBits = bitLength;
            msg.Position = 0;
            return true;
        }

        private void EncryptBlock(byte[] source, int offset, byte[] destination)
        {
            var v0 = GetUInt32(source, offset);
            var v1 = GetUInt32(source, offset + 4);
            for (var i = 0; i < Rounds; i++)
            {
                v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ sum0[i];
                v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ sum1[i];
            }
            PutUInt32(destination, 0, v0);
            PutUInt32(destination, 4, v1);
        }

        private void DecryptBlock(byte[] source, int offset, byte[] destination, int destinationOffset)
        {
            var v0 = GetUInt32(source, offset);
            var v1 = GetUInt32(source, offset + 4);
            for (var i = Rounds - 1; i >= 0; i--)
            {
                v1 -= (((v0 << 4) ^ (v0 >> 5)) + v0) ^ sum1[i];
                v0 -= (((v1 << 4) ^ (v1 >> 5)) + v1) ^ sum0[i];
            }
            PutUInt32(destination, destinationOffset, v0);
            PutUInt32(destination, destinationOffset + 4, v1);
        }

        private static uint GetUInt32(byte[] source, int offset)
        {
            return (uint)(source[offset] | source[offset + 1] << 8 | source[offset + 2] << 16 | source[offset + 3] << 24);
        }

        private static void PutUInt32(byte[] destination, int offset, uint value)
        {
            destination[offset] = (byte)value;
            destination[offset + 1] = (byte)(value >> 8);
            destination[offset + 2] = (byte)(value >> 16);
            destination[offset + 3] = (byte)(value >> 24);
        }
    }
}
