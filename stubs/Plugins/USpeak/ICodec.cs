// Stand-in for USpeak's codec interface: turns 16-bit mono samples into bytes and back.
namespace MoPhoGames.USpeak.Core
{
    public interface ICodec
    {
        byte[] Encode(short[] samples);

        short[] Decode(byte[] data);
    }
}
