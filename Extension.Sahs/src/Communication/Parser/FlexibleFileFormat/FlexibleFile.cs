/*
 * Pairs a validated FileHeader with the sequence of DataTriplets that follows it in the file. The
 * constructor rejects a null header or sequence and stores the sequence as passed, without copying
 * it or checking its items.
 */
using System;
using System.Collections.Generic;

namespace Extension.Elvotix.Communication.Parser.FlexibleFileFormat
{
    public class FlexibleFile
    {
        public FileHeader FileHeader { get; }
        
        public IEnumerable<DataTriplet> DataTriplets { get; }

        public FlexibleFile(FileHeader fileHeader, IEnumerable<DataTriplet> dataTriplets)
        {
            if (fileHeader == null)
            {
                throw new ArgumentNullException("File Header cannot be null.");
            }

            if (dataTriplets == null)
            {
                throw new ArgumentNullException("Data Triplets collection cannot be null.");
            }

            FileHeader = fileHeader;
            DataTriplets = dataTriplets;
        }
    }
}
