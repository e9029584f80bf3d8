// Stand-in for NReco.Csv (CSV reader library): CsvReader, handing on to CsvHelper's reader.
using System;
using System.IO;
using CsvHelper;

namespace NReco.Csv
{
    public class CsvReader
    {
        private readonly CsvHelper.CsvReader _reader;

        public CsvReader(TextReader reader, string delimiter)
        {
            // Only one-character delimiters are accepted here; NReco.Csv accepts longer ones.
            if (delimiter == null || delimiter.Length != 1)
                throw new ArgumentException("delimiter must be one character", nameof(delimiter));

            var options = CsvReaderOptions.Default with { Separator = delimiter[0], HasHeader = false };
            _reader = CsvHelper.CsvReader.Create(reader, options, false);
        }

        public int FieldsCount => _reader.FieldCount;

        public string this[int index] => _reader.GetString(index);

        public bool Read()
        {
            return _reader.Read();
        }
    }
}
