/*
 * Tests CSVReader and the string-to-number helpers. Covered are trimmed and quoted cells, a
 * HugeNum column through a registered parser, array, list and enum columns, and a private
 * property. Also checked are empty and unknown cells, rows with a trailing comma, and parsing
 * under a comma-decimal locale. StringUtil fallbacks and Stringify's output for null fields are
 * checked too.
 */
using System.Collections.Generic;
using System.Globalization;
using DORLABEX.Math;
using DORLABEX.Util;
using UnityEngine;
using Xunit;

#pragma warning disable CS0618 // CSVReader 标记为 Obsolete

namespace ChefOfJalriDor.Tests.Utilities
{
    public class CsvReaderTests
    {
        public enum Kind { Small, Big }

        /// <summary>
        /// Row has a private level property with a public getter, so the loader must be able to set
        /// a non-public property.
        /// </summary>
        public class Row
        {
            public int id;
            public string name;
            public HugeNum price;
            public float[] rates;
            public List<Kind> kinds;
            public Kind[] sizes;
            private int level { get; set; }
            public int Level => level;
        }

        /// <summary>
        /// Row 1 has a name padded with spaces and quoted cells that contain commas, plus an extra
        /// column. Row 2 has a HugeNum with the suffix "2.5M" and an empty level cell.
        /// </summary>
        const string Csv =
            "id,name,price,rates,kinds,level,unknown\n" +
            "1, Crab ,1500,\"0.5,1.5\",\"Small,Big\",3,x\n" +
            "2,Lobster,2.5M,\"2\",Big,,y\n";

        [Fact]
        public void LoadsRowsWithHugeNumColumn()
        {
            // Registers the HugeNum parser before loading, because the price column needs it.
            CSVReader.AddParser<HugeNum>(s => new HugeNum(s));

            List<Row> rows = CSVReader.LoadToArray<Row>(Csv);
            Assert.Equal(2, rows.Count);
            Assert.Equal(1, rows[0].id);
            Assert.Equal("Crab", rows[0].name);
            Assert.True(rows[0].price == 1500);
            Assert.Equal(new[] { 0.5f, 1.5f }, rows[0].rates);
            Assert.Equal(new List<Kind> { Kind.Small, Kind.Big }, rows[0].kinds);
            // The level is set from the file, and the unknown column is ignored without an error.
            Assert.Equal(3, rows[0].Level);
            Assert.True(rows[1].price == 2500000);
            // An empty level cell leaves the default value 0.
            Assert.Equal(0, rows[1].Level);

            // Loads the same text as a map keyed by the id column.
            Dictionary<int, Row> map = CSVReader.LoadToMap<int, Row>(Csv, "id", 0, 1);
            Assert.Equal("Lobster", map[2].name);
        }

        [Fact]
        public void BadNumbersFallBack()
        {
            Assert.Equal(7, "x7".ToInt(7));
            // Bad or empty input returns the given default. " 3.9 " is trimmed and truncated to 3.
            Assert.Equal(3, StringUtil.ToInt(" 3.9 "));
            Assert.Equal(0.25f, "0.25".ToFloat(1f));
            Assert.Equal(1f, "".ToFloat(1f));
            Assert.Equal(12L, "12".ToLong(0L));
        }

        [Fact]
        public void RowsLongerThanTheHeaderLoad()
        {
            // 行尾多一个逗号
            const string csv = "id,name\n1,Crab,\n2,Lobster,\n";

            // Rows with one more cell than the header still load, both as a list and as a map.
            Assert.Equal("Lobster", CSVReader.LoadToArray<Row>(csv)[1].name);
            Assert.Equal("Crab", CSVReader.LoadToMap<int, Row>(csv, "id", 0, 1)[1].name);
        }

        [Fact]
        public void UnknownOrEmptyEnumCellsLoad()
        {
            const string csv =
                "id,kinds,sizes\n" +
                "1,\"Small,Huge\",\"Big,Huge\"\n" +
                "2,,\n";

            List<Row> rows = CSVReader.LoadToArray<Row>(csv);
            // An unknown name such as "Huge" becomes Kind.Small in both the list and the array.
            // Empty cells leave both fields null.
            Assert.Equal(new List<Kind> { Kind.Small, Kind.Small }, rows[0].kinds);
            Assert.Equal(new[] { Kind.Big, Kind.Small }, rows[0].sizes);
            Assert.Null(rows[1].kinds);
            Assert.Null(rows[1].sizes);
        }

        [Fact]
        public void DottedDecimalsOnACommaLocale()
        {
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses the comma as its decimal separator, but the asserts expect dotted
            // decimals to parse the same as in any other culture.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                Assert.Equal(new[] { 0.5f, 1.5f }, CSVReader.LoadToArray<Row>(Csv)[0].rates);
                Assert.Equal(3, StringUtil.ToInt(" 3.9 "));
                // The text is split on commas into x, y and z, so the dots have to be read as
                // decimal points.
                Assert.Equal(new Vector3(1.5f, 0f, -2.25f), "1.5,0,-2.25".ToVector3(Vector3.zero));
            }
            finally
            {
                // Restored in finally, so a failed assert cannot leave the culture changed for
                // other tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void StringifyShowsNullFields()
        {
            // Stringify prints a null field as <null>, with ", " between fields.
            Assert.Contains("id=1, name=<null>, ", new Row { id = 1 }.Stringify());
        }
    }
}
