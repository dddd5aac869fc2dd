/*
 * Two test classes live here. DataStoreTests opens the ORACLE and QUEUE stores through
 * DatabaseFactory, using connection strings from environment variables or local defaults, and
 * checks searching, inserting, updating and key lists against seeded rows. OpenOracle hands the
 * Oracle store its SQL templates, whose #PROJECT#, #CATEGORY# and #OWNER# markers the store fills
 * from the three values each call passes. LicenceRuleTests checks the SerialKeyCodec arithmetic
 * and the key-length gate of the Validate class with fixed inputs, each traced to its expected
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace NorneRia.Tests
{
    // The data stores through DatabaseFactory, as a caller would use them: ORACLE against the PostgreSQL
    // database "oracle" (stubs/Oracle.ManagedDataAccess/oracle.sql), QUEUE against the SQL Server
    // stand-in (stubs/SqlServer/sql/50-datastore.sql).
    public class DataStoreTests
    {
        /// <summary>
        /// Either variable can point a test run at another server; the defaults expect the
        /// PostgreSQL one on port 5433 and SQL Server on 1433.
        /// </summary>
        private static readonly string Oracle = Environment.GetEnvironmentVariable("NORNERIA_ORACLE") ?? "Host=127.0.0.1;Port=5433;Username=postgres;Database=oracle";
        private static readonly string Queue = Environment.GetEnvironmentVariable("NORNERIA_QUEUE") ?? "Data Source=127.0.0.1,1433;Initial Catalog=norneria;User ID=sa;Password=sa";

        private static OracleDatabase OpenOracle()
        {
            // Create returns DatabaseBase; the cast holds because the name ORACLE yields an
            // OracleDatabase, as the factory test below checks.
            OracleDatabase db = (OracleDatabase)DatabaseFactory.Create("ORACLE", Oracle);
            // The statements are positional. Judging by the tests below, the first serves
            // QueryRecords, the second Insert, the third Update and the fourth GetKeys; the last
            // is left empty because no test here uses it.
            db.Set(Oracle,
                "SELECT * FROM records WHERE flowtype = '#PROJECT#' AND product = '#CATEGORY#' AND stage = '#OWNER#' ORDER BY regdate",
                "INSERT INTO records (ownername, flowtype, product, stage, packagecode) VALUES ('Test', '#PROJECT#', '#CATEGORY#', '#OWNER#', 'NEW')",
                "UPDATE records SET packagecode = 'UPDATED' WHERE flowtype = '#PROJECT#' AND product = '#CATEGORY#' AND stage = '#OWNER#'",
                "SELECT lotid FROM records ORDER BY regdate",
                "");
            return db;
        }

        [Fact]
        public void FactoryConnectsTheNamedStoreAndGivesNullForAnyOtherName()
        {
            // Lower-case "oracle" works here while OpenOracle passes "ORACLE", so the store name
            // is matched without regard to case; an unknown name gives null rather than an
            // exception.
            DatabaseBase oracle = DatabaseFactory.Create("oracle", Oracle);
            Assert.IsType<OracleDatabase>(oracle);
            Assert.True(oracle.IsConnected);
            DatabaseBase queue = DatabaseFactory.Create("QUEUE", Queue);
            Assert.IsType<SqlDataStore>(queue);
            Assert.True(queue.IsConnected);
            Assert.Null(DatabaseFactory.Create("MYSQL", Oracle));
        }

        [Fact]
        public void OracleSearchReturnsTheValidRowsAsPageRecords()
        {
            OracleDatabase db = OpenOracle();
            // The third MAIN/WIDGET/TEST row has neither status nor reference and is left out.
            List<PageRecord> rows = db.QueryRecords("MAIN", "WIDGET", "TEST");
            // Status comes from packagecode, as the insert ('NEW') and update ('UPDATED')
            // statements show, and the rows follow the search statement's ORDER BY regdate.
            Assert.Equal(new[] { "PK01", "PK02" }, rows.Select(r => r.Status));
            PageRecord first = rows[0];
            Assert.Equal("Kim", first.Title);
            Assert.Equal(new DateTime(2024, 3, 1, 8, 0, 0), first.CreatedDate);
            Assert.Equal(new DateTime(2024, 3, 2, 17, 0, 0), first.ModifiedDate);
            // Comparing all ten fields as one array reports every mismatched field in a single
            // failure.
            Assert.Equal(new[] { "MAIN", "WIDGET", "TEST", "OP10", "QFN", "PC-7", "EQ1", "1", "Probe", "DONE" },
                new[] { first.Key, first.Category, first.Owner, first.Description, first.Notes, first.Reference, first.Comment, first.Summary, first.Location, first.Contact });
            // A quote in a value stays inside its literal.
            Assert.Equal("O'Neil", db.QueryRecords("MAIN", "GADGET", "O'NEIL").Single().Title);
            // A NULL column leaves its field unset and the row is still read.
            Assert.Equal("PK06", db.QueryRecords("MAIN", "TOOL", "TEST").Single().Status);
        }

        [Fact]
        public void OracleInsertAndUpdateTellWhetherARowChanged()
        {
            OracleDatabase db = OpenOracle();
            // Twelve hex characters of a new Guid as the key keep the inserted row apart from the
            // seed and from earlier runs, and the apostrophe in O'BRIEN tests quoting in both
            // insert and update.
            string key = Guid.NewGuid().ToString("N").Substring(0, 12);
            Assert.True(db.Insert(key, "WIDGET", "O'BRIEN"));
            Assert.True(db.Update(key, "WIDGET", "O'BRIEN"));
            Assert.Equal("UPDATED", db.QueryRecords(key, "WIDGET", "O'BRIEN").Single().Status);
            // Update gives false when its WHERE clause matched no row, and true when at least one
            // row was changed.
            Assert.False(db.Update("NONE", "NONE", "NONE"));
        }

        [Fact]
        public void OracleKeysAreTheDistinctTwelveCharacterValues()
        {
            // Only distinct lotid values exactly twelve characters long pass, and the seed decides
            // which ones those are.
            Assert.Equal(new[] { "LOT000000001", "LOT000000002", "LOT000000004" }, OpenOracle().GetKeys());
        }

        [Fact]
        public void QueueRoleListKeepsTheDistinctTwelveCharacterValues()
        {
            const string roles = "SELECT [Reference] FROM [dbo].[DataStoreRecord] ORDER BY [ID]";
            SqlDataStore db = (SqlDataStore)DatabaseFactory.Create("QUEUE", Queue);
            // Only the fifth statement is set, the one GetRoleNames runs; the others stay empty
            // because nothing else is called.
            db.Configure(Queue, "", "", "", roles, "");
            Assert.Equal(new[] { "ROLE00000001", "ROLE00000002" }, db.GetRoleNames());
            // A read that fails on a missing column leaves no reader open to block the next one.
            db.Configure(Queue, "", "", "", "SELECT [Reference], [ID] FROM [dbo].[DataStoreRecord]", "");
            // The failed read gives an empty list rather than an exception; the next call, back on
            // the good statement, proves the store can still be used afterwards.
            Assert.Empty(db.GetRoleNames());
            db.Configure(Queue, "", "", "", roles, "");
            Assert.Equal(new[] { "ROLE00000001", "ROLE00000002" }, db.GetRoleNames());
        }

        [Fact]
        public void ActionTextWriterHandsWhatIsWrittenToItsAction()
        {
            List<string> written = new List<string>();
            ActionTextWriter writer = new ActionTextWriter(written.Add);
            writer.Write("ab");
            writer.Write('c');
            // Index 1 and count 2 of {'x','d','e'} write "de", and WriteLine(42) writes "42" plus
            // the newline. Joining the pieces checks only what was written, not how it was split
            // among the calls.
            writer.Write(new[] { 'x', 'd', 'e' }, 1, 2);
            writer.WriteLine(42);
            Assert.Equal("abcde42" + Environment.NewLine, string.Concat(written));
        }
    }

    // The rules the licence-key reader rests on.
    public class LicenceRuleTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own codec.
        /// </summary>
        private readonly SerialKeyCodec codec = new SerialKeyCodec();

        [Fact]
        public void FloorModuloTakesTheSignOfTheDivisor()
        {
            // The result is a - b*floor(a/b): -4 → -4 + 10 = 6, -10 → 0, and 4 mod -10 → 4 - 10 =
            // -6, so a non-zero result takes the divisor's sign.
            Assert.Equal(6, codec.FloorModulo(-4, 10));
            Assert.Equal(4, codec.FloorModulo(14, 10));
            Assert.Equal(0, codec.FloorModulo(-10, 10));
            Assert.Equal(-6, codec.FloorModulo(4, -10));
        }

        [Fact]
        public void CheckDigitsSubtractTheRepeatedSecretDigitByDigit()
        {
            // "3" minus "7" is -4, which FloorModulo(…, 10) turns into 6. The secret "12" repeated
            // to "1212" against "1234" gives 0,0,2,2, and a secret of "0" leaves the digits
            // unchanged.
            Assert.Equal("6", codec.ComputeCheckDigits("3", "7"));
            Assert.Equal("0022", codec.ComputeCheckDigits("1234", "12"));
            Assert.Equal("905", codec.ComputeCheckDigits("905", "0"));
        }

        [Fact]
        public void BitsAreReadMostSignificantFirst()
        {
            // {true,false,true} is binary 101 = 5, a lone last bit is 1, eight set bits are 255,
            // and no bits give 0.
            Assert.Equal(5, codec.BitsToInt(new[] { true, false, true }));
            Assert.Equal(1, codec.BitsToInt(new[] { false, false, false, true }));
            Assert.Equal(255, codec.BitsToInt(Enumerable.Repeat(true, 8).ToArray()));
            Assert.Equal(0, codec.BitsToInt(new bool[0]));
        }

        [Fact]
        public void IntegerPowerMultipliesTheBaseExponentTimes()
        {
            Assert.Equal(1, (int)codec.IntegerPower(26, 0));
            Assert.Equal(26, (int)codec.IntegerPower(26, 1));
            // 26 × 26 × 26 = 17576 and 2 to the tenth is 1024; exponent 0 gives 1 for any base.
            Assert.Equal(17576, (int)codec.IntegerPower(26, 3));
            Assert.Equal(1024, (int)codec.IntegerPower(2, 10));
        }

        /// <summary>
        /// These keys are 22, 19 and 21 characters long, against the 20 and 23 accepted in the next
        /// test.
        /// </summary>
        [Theory]
        [InlineData("ABCDE-FGHIJ-KLMNO-PQRS")]
        [InlineData("ABCDEFGHIJKLMNOPQRS")]
        [InlineData("ABCDEFGHIJKLMNOPQRSTU")]
        public void KeysOfAnotherLengthAreRefusedBeforeDecoding(string key)
        {
            SKGL_2053Validator.Validate licence = new SKGL_2053Validator.Validate { Key = key };
            Assert.False(licence.IsValid);
            // Decoding drops the dashes from Key; a refused length leaves Key as it was.
            Assert.Equal(key, licence.Key);
        }

        [Fact]
        public void ADashedKeyOfTwentyThreeCharactersIsDecodedWithoutItsDashes()
        {
            // 23 characters with dashes is accepted for decoding and leaves 20 letters in Key; the
            // letters still do not form a valid key, so IsValid stays false.
            SKGL_2053Validator.Validate licence = new SKGL_2053Validator.Validate { Key = "ABCDE-FGHIJ-KLMNO-PQRST" };
            Assert.False(licence.IsValid);
            Assert.Equal("ABCDEFGHIJKLMNOPQRST", licence.Key);
        }
    }
}
