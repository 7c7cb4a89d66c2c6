/*
 * Encodes and decodes Lidgren messages. On send, the payload is LZ4-compressed when that saves
 * space, then XTEA-encrypted, and a one-byte flag recording which steps ran is appended at the
 * end. On receive, the flag byte is read from the end and stripped first, then decryption and
 * decompression run in reverse order, each only if the flag says so. The flag fields hold the
 * result of the latest call, and the work buffers are reused across calls.
 */
using System;
using Lidgren.Network;
using LZ4;
using UnityEngine;

namespace Gravity {
	public class MessageCodec {
		private const string PublicKey = "<encryption-key>";
		private const int DataBufferSize = 4096;

		private byte[] compressedBuffer;
		private byte[] decompressedBuffer;
		private NetEncryption encryption;
		private NetPeer netPeer;

		[Flags]
		public enum ControlFlag {
			None = 0,
			Compression = 1 << 0,
			Encryption = 1 << 1
		}

		/// <summary>
		/// Static, so these switches apply to every instance; a receiver follows the sender's flag
		/// byte, not its own switches.
		/// </summary>
		private static bool EnableCompression = true;
		private static bool EnableEncryption = true;

		private ControlFlag decodedFlag;
		private ControlFlag encodedFlag;

		public ControlFlag DecodedFlag => decodedFlag;
		public ControlFlag EncodedFlag => encodedFlag;

		public MessageCodec(NetPeer netPeer) {
			this.netPeer = netPeer;
			SetEncryptionKey(PublicKey);
		}

		public void SetEncryptionKey(string key) {
			encryption = new NetXtea(netPeer, key);
		}

		public void DecodeMessage(NetIncomingMessage im) {
			decodedFlag = ControlFlag.None;

			ReadControlFlag(im);

			DecryptMessage(im);

			DecompressMessage(im);
		}

		public void EncodeMessage(NetOutgoingMessage om) {
			encodedFlag = ControlFlag.None;

			CompressMessage(om);

			EncryptMessage(om);

			WriteControlFlag(om);
		}


		//! 从尾部开始写
		private void WriteControlFlag(NetBuffer buffer) {
			buffer.Write((byte)encodedFlag);
		}

		//! 从尾部开始读
		private void ReadControlFlag(NetBuffer buffer) {
			// The flag is the last byte: NetBitWriter reads 8 bits at bit offset dataLength*8, and
			// shrinking LengthBytes hides that byte from decryption and decompression.
			var dataLength = buffer.LengthBytes - 1;
			decodedFlag = (ControlFlag)NetBitWriter.ReadByte(buffer.Data,8,dataLength * 8);
			buffer.LengthBytes = dataLength;
		}

		private void CompressMessage(NetBuffer netBuffer) {
			if (!EnableCompression) {
				return;
			}

			var data = netBuffer.Data;
			var length = netBuffer.LengthBytes;
 
			EnsureBufferSize(ref compressedBuffer, netBuffer.LengthBytes);

			var result = LZ4Codec.Encode(data, 0, length, compressedBuffer, 0, compressedBuffer.Length);
			// Keeps the compressed form only if it plus the 2-byte length header is shorter: for
			// 100 input bytes, a 97-byte result gives 99 and is used, while a 98-byte result gives
			// 100 and is not.
			var compressed = result > 0 && result + 2 < length;
			if (compressed) {
				// The compressed bytes already sit in compressedBuffer, so the buffer can be
				// overwritten from its start.
				netBuffer.LengthBytes = 0;
				netBuffer.Write((ushort)length);
				netBuffer.Write(compressedBuffer, 0, result);
				encodedFlag |= ControlFlag.Compression;
			}
		}

		private void DecompressMessage(NetBuffer netBuffer) {
			if ((decodedFlag & ControlFlag.Compression) == 0) {
				return;
			}
			
			var uncompressedLength = netBuffer.ReadUInt16();
			var compressedLength = netBuffer.LengthBytes - 2;

			var data = netBuffer.Data;
			var offset = netBuffer.PositionInBytes;

			EnsureBufferSize(ref decompressedBuffer, uncompressedLength);
			var result = LZ4Codec.Decode(data,offset,compressedLength,decompressedBuffer, 0, uncompressedLength, true);
			if (result != uncompressedLength) {
				throw new ArgumentException("Decompression failed");
			}

			netBuffer.LengthBytes = 0;
			netBuffer.Write(decompressedBuffer,0,uncompressedLength);
			// Rewinds so the caller reads the restored payload from its first byte.
			netBuffer.Position = 0;
		}

		private void EncryptMessage(NetOutgoingMessage om) {
			if (!EnableEncryption) {
				return;
			}

			encryption.Encrypt(om);
			encodedFlag |= ControlFlag.Encryption;
		}

		private void DecryptMessage(NetIncomingMessage im) {
			if ((decodedFlag & ControlFlag.Encryption) == 0) {
				return;
			}

			encryption.Decrypt(im);
		}

		private void EnsureBufferSize(ref byte[] buffer,int size) {
			if (buffer == null) {
				// The first allocation is at least DataBufferSize bytes; later growth is to the
				// exact size requested.
				var newSize = Math.Max(size,DataBufferSize);
				buffer = new byte[newSize];
			}
			else if (buffer.Length < size) {
				Array.Resize(ref buffer,size);
			}
		}
	}
}
