// Stand-in for USpeak's USpeakAudioClipCompressor: turns an AudioClip into bytes (mono, 16-bit, through Codec) and back.
using System;
using UnityEngine;

namespace MoPhoGames.USpeak.Core
{
    /// <summary>
    /// Byte layout: the sampling frequency (4 bytes, little-endian), then Codec's encoding of the mono 16-bit samples.
    /// The band mode is taken as any enum (the game passes its own BandMode); the samples keep the clip's frequency.
    /// </summary>
    public static class USpeakAudioClipCompressor
    {
        private const int HeaderSize = 4;

        private static ICodec sCodec = new RawCodec();

        /// <summary>The codec used by CompressAudioClip and DecompressAudioClip (a RawCodec unless set).</summary>
        public static ICodec Codec
        {
            get { return sCodec; }
            set { sCodec = value ?? new RawCodec(); }
        }

        /// <summary>
        /// Encodes the clip: channels are mixed down to mono and each sample is scaled by gain (clamped to -1..1).
        /// A null clip gives an empty array.
        /// </summary>
        public static byte[] CompressAudioClip(AudioClip clip, Enum mode, float gain)
        {
            if (clip == null)
            {
                return new byte[0];
            }
            int channels = Math.Max(1, clip.channels);
            int frames = clip.samples;
            float[] data = new float[frames * channels];
            if (data.Length > 0)
            {
                clip.GetData(data, 0);
            }

            short[] mono = new short[frames];
            for (int i = 0; i < frames; i++)
            {
                float sum = 0f;
                for (int c = 0; c < channels; c++)
                {
                    sum += data[i * channels + c];
                }
                mono[i] = ToShort(sum / channels * gain);
            }

            byte[] payload = Codec.Encode(mono);
            byte[] result = new byte[HeaderSize + payload.Length];
            int frequency = clip.frequency;
            result[0] = (byte)(frequency & 0xFF);
            result[1] = (byte)((frequency >> 8) & 0xFF);
            result[2] = (byte)((frequency >> 16) & 0xFF);
            result[3] = (byte)((frequency >> 24) & 0xFF);
            Buffer.BlockCopy(payload, 0, result, HeaderSize, payload.Length);
            return result;
        }

        /// <summary>
        /// Decodes what CompressAudioClip made into a new clip with the given channel count (the mono samples repeated
        /// on each channel), each sample scaled by gain. Returns null when data holds no samples.
        /// </summary>
        public static AudioClip DecompressAudioClip(byte[] data, int channels, bool threeD, Enum mode, float gain)
        {
            if (data == null || data.Length <= HeaderSize)
            {
                return null;
            }
            int frequency = data[0] | (data[1] << 8) | (data[2] << 16) | (data[3] << 24);
            byte[] payload = new byte[data.Length - HeaderSize];
            Buffer.BlockCopy(data, HeaderSize, payload, 0, payload.Length);
            short[] mono = Codec.Decode(payload);
            if (mono.Length == 0 || frequency <= 0)
            {
                return null;
            }

            channels = Math.Max(1, channels);
            float[] samples = new float[mono.Length * channels];
            for (int i = 0; i < mono.Length; i++)
            {
                float v = Math.Max(-1f, Math.Min(1f, mono[i] / 32767f * gain));
                for (int c = 0; c < channels; c++)
                {
                    samples[i * channels + c] = v;
                }
            }
            AudioClip clip = AudioClip.Create("USpeakClip", mono.Length, channels, frequency, false);
            clip.SetData(samples, 0);
            return clip;
        }

        private static short ToShort(float _value)
        {
            if (_value > 1f)
            {
                _value = 1f;
            }
            else if (_value < -1f)
            {
                _value = -1f;
            }
            return (short)Math.Round(_value * 32767f);
        }
    }
}
