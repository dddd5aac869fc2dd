using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using NorneRia.Classes;

internal static class PasswordHasher
{
    static internal byte[] GenerateSalt()
    {
        // VerifyPassword reads back exactly 8 salt bytes, so changing this size stops stored
        // hashes from verifying.
        byte[] salt = new byte[8];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(salt);
        }

        return salt;
    }

    static internal string HashPassword(string plainValue)
    {
        // Generate an 8-byte salt value using the RNGCryptoServiceProvider class
        return HashWithSalt(GenerateSalt(), plainValue);
    }

    // This will hash the specified value with the specified salt bytes and return the prefix followed by the base-64 encoded salt and hash.
    static internal string HashWithSalt(byte[] baSalt, string plainValue)
    {
        string strHashedSaltedValue = plainValue;

        // Verification must use the same encoding. Non-ASCII passwords hash according to
        // Encoding.Default.
        byte[] clearPasswordBytes = Encoding.Default.GetBytes(plainValue); 

        // Combine the salt bytes and the clear-text password bytes into a single array
        byte[] saltedPlainTextBytes = baSalt.Concat(clearPasswordBytes).ToArray();
 
        // Create an instance of the SHA512 class and hash the plain-text bytes
        using (var hasher = SHA512.Create())
        {
            var hashBytes = hasher.ComputeHash(saltedPlainTextBytes); // Return the computed hash bytes

            // Concatenate the salt and the hashed value and encode the bytes in a base-64 string
            var saltedPasswordHash = Convert.ToBase64String(baSalt.Concat(hashBytes).ToArray());

            strHashedSaltedValue = KCWMSecurityHash.PrefixSPL + saltedPasswordHash;
        }

        return strHashedSaltedValue;
    }

    // This will validate a test value against a hashed, salted password. The comparison is performed by hashing the test value with the self-contained salt value and comparing the result with the password hash value.
    static internal bool VerifyPassword(string hashedPassword, string testValue)
    {
        try
        {
            // Extraiem la sal del password, saltant-nos el prefix
            if ((hashedPassword.StartsWith(KCWMSecurityHash.PrefixSPL)))
            {
                // The first 8 decoded bytes are the salt. Rehashing the test value with that salt
                // reproduces the whole stored string only when the password matches.
                byte[] saltAndHash = Convert.FromBase64String(hashedPassword.Substring(KCWMSecurityHash.PrefixSPL.Length));
                byte[] salt = new byte[8];

                System.Buffer.BlockCopy(saltAndHash, 0, salt, 0, salt.Length);
                return (HashWithSalt(salt, testValue) == hashedPassword);
            }
            else
            {
                // Si el password és en claret, l'has de matxar tal qual
                return (hashedPassword == testValue);
            }
        }
        catch (Exception)
        {
            // A null hash or malformed base64 makes verification return false instead of throwing.
            return false;
        }
    }
}
