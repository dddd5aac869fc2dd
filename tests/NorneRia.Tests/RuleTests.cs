/*
 * Checks PasswordHasher on hashed and on plain stored passwords, and checks that the licence
 * validator grants nothing to a made-up key.
 */
using Xunit;

namespace NorneRia.Tests
{
    public class RuleTests
    {
        [Fact]
        public void PasswordHasherVerifiesHashedAndPlainPasswords()
        {
            string hashed = PasswordHasher.HashPassword("s3cret");
            // The hash must differ from the password it came from.
            Assert.NotEqual("s3cret", hashed);
            Assert.True(PasswordHasher.VerifyPassword(hashed, "s3cret"));
            Assert.False(PasswordHasher.VerifyPassword(hashed, "wrong"));
            // A password stored in plain text is compared as it is.
            Assert.True(PasswordHasher.VerifyPassword("plain", "plain"));
            // Plain text is compared case-sensitively.
            Assert.False(PasswordHasher.VerifyPassword("plain", "Plain"));
        }

        [Fact]
        public void LicenceReaderRefusesAMadeUpKey()
        {
            SKGL_2053Validator.Validate licence = new SKGL_2053Validator.Validate { Key = "ABCDE-FGHIJ-KLMNO-PQRST" };
            Assert.False(licence.IsValid);
            // A refused key also allows no modules and zero cabinets.
            Assert.False(licence.AllowInventoryModule);
            Assert.Equal(0, licence.GetMaxKeyConductors);
        }
    }
}
