/*
 * Supplies RecycledPool with 40,960-byte arrays: createItem allocates a new zeroed buffer and
 * clearItem overwrites every byte of a returned one with zero.
 */
using System;
using UnityEngine;
using Com.Torvafen.Utils;
using Com.Torvafen.PNSerialPort;

namespace Com.Torvafen.PNSerialPort
{
    internal class PNSerialPortStreamDataPool : RecycledPool<byte[]>
    {
        public const int DEFAULT_BUFFER_SIZE = 1024 * 40;

        public PNSerialPortStreamDataPool()
            : base()
        {
        }

        public override byte[] createItem()
        {
            return new byte[DEFAULT_BUFFER_SIZE];
        }

        public override void clearItem(byte[] item)
        {
            System.Array.Clear(item, 0, item.Length);
        }
    }
}
