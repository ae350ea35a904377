// Stand-in for NSpeex's SpeexDecoder (not Speex): unpacks what SpeexEncoder packed, two bytes per 16-bit sample, little-endian.
using System;

namespace NSpeex
{
    public class SpeexDecoder
    {
        /// <summary>
        /// Decodes count bytes of inData from inOffset into outData from outOffset. Returns the number of samples written.
        /// A trailing odd byte is ignored.
        /// </summary>
        public int Decode(byte[] inData, int inOffset, int count, short[] outData, int outOffset)
        {
            if (inData == null)
            {
                throw new ArgumentNullException("inData");
            }
            if (outData == null)
            {
                throw new ArgumentNullException("outData");
            }
            if (inOffset < 0 || count < 0 || inOffset + count > inData.Length)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (outOffset < 0 || outOffset > outData.Length)
            {
                throw new ArgumentOutOfRangeException("outOffset");
            }
            int samples = Math.Min(count / SpeexEncoder.BytesPerSample, outData.Length - outOffset);
            int p = inOffset;
            for (int i = 0; i < samples; i++)
            {
                outData[outOffset + i] = (short)(inData[p] | (inData[p + 1] << 8));
                p += 2;
            }
            return samples;
        }
    }
}
