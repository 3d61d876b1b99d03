// Stand-in for ComponentAce.Compression.Libs.zlib (zlib.net, not available here): the two types
// the project names, handing the zlib (RFC 1950) work to DotNetZip's Ionic.Zlib.ZlibStream.
using System;
using System.IO;
using Ionic.Zlib;

namespace ComponentAce.Compression.Libs.zlib
{
    public sealed class zlibConst
    {
        public const int Z_DEFAULT_COMPRESSION = -1;
    }

    /// <summary>
    /// Writes through to another stream: constructed without a level it inflates what is written,
    /// with a level it deflates it. finish() writes what is left and the trailer; the target
    /// stream stays open.
    /// </summary>
    public class ZOutputStream : Stream
    {
        private ZlibStream m_Zlib;

        public ZOutputStream(Stream outStream)
        {
            m_Zlib = new ZlibStream(outStream, CompressionMode.Decompress, true);
        }

        public ZOutputStream(Stream outStream, int level)
        {
            m_Zlib = new ZlibStream(outStream, CompressionMode.Compress,
                level == zlibConst.Z_DEFAULT_COMPRESSION ? CompressionLevel.Default : (CompressionLevel)level, true);
        }

        public void finish()
        {
            if (m_Zlib != null)
            {
                m_Zlib.Close();
                m_Zlib = null;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            m_Zlib.Write(buffer, offset, count);
        }

        public override void Close()
        {
            finish();
            base.Close();
        }

        public override void Flush()
        {
            if (m_Zlib != null)
                m_Zlib.Flush();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
