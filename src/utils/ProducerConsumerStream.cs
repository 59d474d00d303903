/*
 * Hands bytes from one thread to another through a byte queue, locking on that queue for every
 * access. Write appends, and Read removes up to count bytes in arrival order without waiting. A
 * reader must therefore treat 0 as "nothing yet" and read again later, not as end of stream.
 * Seeking and positions throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace s2t_expert.utils
{
    /// <summary>
    /// 录音回调写入、发送线程读出的线程安全的流；没有数据时 Read 立即返回 0
    /// </summary>
    public class ProducerConsumerStream : Stream
    {
        private readonly Queue<byte> queue = new Queue<byte>();

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }

        public override long Length
        {
            get
            {
                lock (queue)
                {
                    return queue.Count;
                }
            }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (queue)
            {
                // Example: with 5 bytes queued and count 4, Read returns 4 and leaves 1.
                int read = Math.Min(count, queue.Count);
                for (int i = 0; i < read; i++)
                {
                    buffer[offset + i] = queue.Dequeue();
                }
                return read;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (queue)
            {
                // The whole write is queued under one lock, so a concurrent Read never sees only
                // part of it.
                for (int i = 0; i < count; i++)
                {
                    queue.Enqueue(buffer[offset + i]);
                }
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
