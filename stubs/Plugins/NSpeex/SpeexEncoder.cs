// Stand-in for NSpeex's SpeexEncoder (not Speex): packs 16-bit PCM samples losslessly, two bytes each, little-endian.
using System;

namespace NSpeex
{
    public class SpeexEncoder
    {
        /// <summary>Bytes written per sample.</summary>
        public const int BytesPerSample = 2;

        /// <summary>
        /// Encodes inCount samples of inData from inOffset into outData from outOffset, writing at most outCount bytes.
        /// Returns the number of bytes written.
        /// </summary>
        public int Encode(short[] inData, int inOffset, int inCount, byte[] outData, int outOffset, int outCount)
        {
            if (inData == null)
            {
                throw new ArgumentNullException("inData");
            }
            if (outData == null)
            {
                throw new ArgumentNullException("outData");
            }
            if (inOffset < 0 || inCount < 0 || inOffset + inCount > inData.Length)
            {
                throw new ArgumentOutOfRangeException("inCount");
            }
            if (outOffset < 0 || outCount < 0 || outOffset + outCount > outData.Length)
            {
                throw new ArgumentOutOfRangeException("outCount");
            }
            int samples = Math.Min(inCount, outCount / BytesPerSample);
            int o = outOffset;
            for (int i = 0; i < samples; i++)
            {
                short v = inData[inOffset + i];
                outData[o++] = (byte)(v & 0xFF);
                outData[o++] = (byte)((v >> 8) & 0xFF);
            }
            return samples * BytesPerSample;
        }
    }
}
