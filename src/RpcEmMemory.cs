/*
 * Wraps the shared SYSMACGatewayProxy.Instance memory interface so that each accessor reaches it
 * through its own reference-counted object. Each bit and word method casts the RegisterAddress to
 * int and forwards to the proxy's EmMemory inside a lock on this instance's _sync. Calls are
 * therefore serialized per RpcEmMemory object, not across instances. Construction increments the
 * static live count, and Dispose decrements it.
 */
using System;
using System.Threading;
using Garretor.Comm.SYSMACGateway.EmMemoryProxyLib;
using Garretor.Comms;

namespace Garretor.Comms.Accessors
{
    internal class RpcEmMemory : IDisposable
    {
        public RpcEmMemory()
        {
            // Interlocked keeps the count exact when instances are created on several threads at
            // once.
            Interlocked.Increment(ref _liveCount);
        }
        /// <summary>
        /// Instances not yet disposed. They share SYSMACGatewayProxy.Instance.
        /// </summary>
        private static int _liveCount;
        private bool disposedValue;
        /// <summary>
        /// A separate lock object for each instance, so two RpcEmMemory objects can reach the proxy
        /// at the same time.
        /// </summary>
        private object _sync = new object();

        internal bool ReadBit(RegisterAddress address, int bitLocation)
        {
            lock (_sync)
            {
                return SYSMACGatewayProxy.Instance.EmMemory.ReadBit((int)address, bitLocation);
            }
        }

        internal bool[] ReadBit(RegisterAddress address, int bitLocation, int count)
        {
            lock (_sync)
            {
                return SYSMACGatewayProxy.Instance.EmMemory.ReadBit((int)address, bitLocation, count);
            }
        }

        internal void WriteBit(RegisterAddress address, int bitLocation, bool value)
        {
            lock (_sync)
            {
                SYSMACGatewayProxy.Instance.EmMemory.WriteBit((int)address, bitLocation, value);
            }
        }

        internal void WriteBit(RegisterAddress address, int bitLocation, bool[] values)
        {
            lock (_sync)
            {
                SYSMACGatewayProxy.Instance.EmMemory.WriteBit((int)address, bitLocation, values);
            }
        }

        internal int ReadWord(RegisterAddress address)
        {
            lock (_sync)
            {
                // Returns the word as an int. Callers narrow it to short, so the int's upper bits
                // are dropped.
                return SYSMACGatewayProxy.Instance.EmMemory.ReadWord((int)address);
            }
        }

        internal int[] ReadWord(RegisterAddress address, int count)
        {
            lock (_sync)
            {
                return SYSMACGatewayProxy.Instance.EmMemory.ReadWord((int)address, count);
            }
        }

        internal void WriteWord(RegisterAddress address, short value)
        {
            lock (_sync)
            {
                SYSMACGatewayProxy.Instance.EmMemory.WriteWord((int)address, value);
            }
        }

        /// <summary>
        /// Takes words widened to int. DataAccessor passes them as values from 0 to 65535.
        /// </summary>
        internal void WriteWord(RegisterAddress address, int[] values)
        {
            lock (_sync)
            {
                SYSMACGatewayProxy.Instance.EmMemory.WriteWord((int)address, values);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue guard matters for the shared count. A second Dispose on the same
            // instance would otherwise decrement again and could release the proxy while other
            // instances still use it.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // SYSMACGatewayProxy.Instance is shared by every instance, so only the last
                    // one disposed releases it.
                    if (Interlocked.Decrement(ref _liveCount) == 0)
                    {
                        SYSMACGatewayProxy.Instance.Dispose();
                    }
                }
                // Set even when disposing is false, though that path leaves the live count
                // untouched.
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
