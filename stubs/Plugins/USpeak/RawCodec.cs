// Stand-in for USpeak's RawCodec: lossless 16-bit samples, encoded and decoded through the NSpeex stand-in.
using NSpeex;

namespace MoPhoGames.USpeak.Core
{
    public class RawCodec : ICodec
    {
        private readonly SpeexEncoder mEncoder = new SpeexEncoder();
        private readonly SpeexDecoder mDecoder = new SpeexDecoder();

        public byte[] Encode(short[] samples)
        {
            if (samples == null)
            {
                return new byte[0];
            }
            byte[] data = new byte[samples.Length * SpeexEncoder.BytesPerSample];
            mEncoder.Encode(samples, 0, samples.Length, data, 0, data.Length);
            return data;
        }

        public short[] Decode(byte[] data)
        {
            if (data == null)
            {
                return new short[0];
            }
            short[] samples = new short[data.Length / SpeexEncoder.BytesPerSample];
            mDecoder.Decode(data, 0, data.Length, samples, 0);
            return samples;
        }
    }
}
