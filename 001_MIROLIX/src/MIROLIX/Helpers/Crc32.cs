/*
 * Computes a 32-bit cyclic redundancy checksum over a byte array with a table-driven,
 * low-bit-first method; the constructor builds the lookup table that every ComputeChecksum call
 * reuses.
 */
using System;

namespace MIROLIX.Helpers
{
    public class Crc32
    {
        private UInt32[] crcTable;
        /// <summary>
        ///  Constructor
        /// </summary>
        public Crc32()
        {
            _initCRCTable();
        }

        public uint ComputeChecksum(Byte[] bytes)
        {
            // Starts from zero and returns the register as is, without a final inversion, so an
            // empty array gives 0.
            uint crc = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                // Low byte of the running value XOR the input byte picks the entry; e.g. crc 0 and
                // byte 0x01 give index 1.
                byte index = (byte)(((crc) & 0xff) ^ bytes[i]);
                crc = (crc >> 8) ^ crcTable[index];
            }
            return crc;
        }

        /// <summary>
        /// Calculate the CRC Table
        /// </summary>
        private void _initCRCTable()
        {
            UInt32 ul_Polynomial = 0xedb88320;
            UInt32 ul_Crc = 0;

            crcTable = new UInt32[0x100];

            for (UInt32 i = 0; i < crcTable.Length; ++i)
            {
                ul_Crc = i;

                // Eight single-bit right shifts per index, XORing the reflected polynomial
                // whenever a 1 bit drops out.
                for (int j = 0; j < 8; ++j)
                {
                    if ((ul_Crc & 1) == 1)
                        ul_Crc = (ul_Crc >> 1) ^ ul_Polynomial;

                    else
                        ul_Crc >>= 1;
                }

                crcTable[i] = ul_Crc;
            }
        }
    }
}
