/*
 * Reads a whole flexible file from a stream: first the 6-byte header, then data triplets one after
 * another until the stream position reaches its length. Each triplet is a 1-byte property type, a
 * 2-byte big-endian length and that many data bytes. The DataTriplet constructor validates each
 * triplet as it is read, so the first bad entry aborts the whole read with an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Extension.Elvotix.Communication.Parser.FlexibleFileFormat
{
    public class FlexibleFileFormatReader : IFlexibleFileFormatReader
    {
        private const int fileTypeIdLength = 4;
        private const int fileFormatVersionLength = 2;
        private const int dataLengthBytesLength = 2;

        public FlexibleFile Read(Stream stream)
        {
            IEnumerable<DataTriplet> dataTriplets = null;
            FileHeader fileHeader = null;

            // Disposing the BinaryReader also closes the caller's stream, so the stream can't be
            // reused after Read returns.
            using (BinaryReader binaryReader = new BinaryReader(stream))
            {
                // The header has to be read first, because the triplet loop starts at whatever
                // position the reader is at.
                fileHeader = ReadFileHeader(binaryReader);
                dataTriplets = ReadDataTriplets(binaryReader);
            }

            return new FlexibleFile(fileHeader, dataTriplets);
        }

        /// <summary>
        /// BinaryReader.ReadBytes returns fewer bytes at the end of the stream instead of throwing,
        /// so a file shorter than 6 bytes fails in the FileHeader length checks.
        /// </summary>
        private FileHeader ReadFileHeader(BinaryReader binaryReader)
        {
            return new FileHeader(
                binaryReader.ReadBytes(fileTypeIdLength),
                binaryReader.ReadBytes(fileFormatVersionLength)
            );
        }

        private IEnumerable<DataTriplet> ReadDataTriplets(BinaryReader binaryReader)
        {
            List<DataTriplet> dataTriplets = new List<DataTriplet>();

            while (!IsEndOfStream(binaryReader))
            {
                dataTriplets.Add(ReadDataTriplet(binaryReader));
            }

            return dataTriplets;
        }

        /// <summary>
        /// Relies on Position and Length, so the stream has to be seekable.
        /// </summary>
        private bool IsEndOfStream(BinaryReader binaryReader)
        {
            return binaryReader.BaseStream.Position == binaryReader.BaseStream.Length;
        }

        private DataTriplet ReadDataTriplet(BinaryReader binaryReader)
        {
            byte propertyType = binaryReader.ReadByte();

            // Guards the 2-byte length read. With a 10-byte stream, a type byte read at position 8
            // leaves the position at 9; 9 <= 10 - 2 is false, so this throws.
            if (CanReadDataLength(binaryReader) == false)
            {
                throw new ArgumentException("Cannot read triplet. Inncorect binary block.");
            }

            byte[] dataLengthBytes = binaryReader.ReadBytes(dataLengthBytesLength);

            int dataLength = CalculateDataLength(dataLengthBytes);
            // If fewer than dataLength bytes remain, ReadBytes returns a shorter array and the
            // DataTriplet length check throws.
            byte[] data = binaryReader.ReadBytes(dataLength);

            return new DataTriplet(propertyType, dataLength, data);
        }

        private bool CanReadDataLength(BinaryReader binaryReader)
        {
            return binaryReader.BaseStream.Position <= binaryReader.BaseStream.Length - dataLengthBytesLength;
        }

        /// <summary>
        /// Big-endian: the bytes 0x01 0x02 give (1 &lt;&lt; 8) + 2 = 258; the result ranges from 0
        /// to 65535.
        /// </summary>
        private int CalculateDataLength(byte[] dataLengthBytes)
        {
            if (dataLengthBytes.Length != 2) throw new ArgumentException("Inccorect bytes count");

            return (dataLengthBytes[0] << 8) + dataLengthBytes[1];
        }
    }
}
