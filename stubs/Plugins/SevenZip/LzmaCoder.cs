// Replacement for the LZMA SDK's SevenZip.Compression.LZMA coder, handing on to SharpCompress:
// the same 5 coder property bytes and raw LZMA stream as the SDK writes and reads.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        readonly LzmaEncoderProperties m_Properties = LzmaEncoderProperties.Default;

        public void WriteCoderProperties(Stream outStream)
        {
            using (LzmaStream probe = LzmaStream.Create(m_Properties, false, new MemoryStream()))
                outStream.Write(probe.Properties, 0, 5);
        }

        /// <summary>
        /// The progress argument is never called here, while the LZMA SDK encoder reports sizes to
        /// it as it codes.
        /// </summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            MemoryStream packed = new MemoryStream();
            using (LzmaStream lzma = LzmaStream.Create(m_Properties, false, packed))
                inStream.CopyTo(lzma);
            byte[] data = packed.ToArray();
            outStream.Write(data, 0, data.Length);
        }
    }

    public class Decoder
    {
        byte[] m_Properties;

        public void SetDecoderProperties(byte[] properties) { m_Properties = properties; }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            using (LzmaStream lzma = LzmaStream.Create(m_Properties, inStream, inSize - inStream.Position, outSize, true))
                lzma.CopyTo(outStream);
        }
    }
}
