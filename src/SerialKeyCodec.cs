/*
 * Converts key text between representations and computes check values on top of the inherited
 * configuration. DecodeBase26 turns a letter string into a decimal digit string using
 * IntegerPower, and BuildKeyWithChecksum rewrites the digits after the ninth with
 * ComputeCheckDigits, which relies on FloorModulo. HashSegments cuts text into five-character
 * chunks and concatenates their JenkinsHash values. IntToBits and BitsToInt convert between an int
 * and a bit array with the most significant bit first.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

internal class SerialKeyCodec : SKGL_2053Validator.SerialKeyConfiguration
{
	/// <summary>
	/// Without a secret the whole decoded number is returned. With secret "3", a decoded
	/// "1234567890" keeps "123456789" and its last digit becomes (0−3) mod 10 = 7.
	/// </summary>
	protected internal string BuildKeyWithChecksum(string input, string secret)
	{
		bool noSecret = string.IsNullOrEmpty(secret) || secret == null;

		return noSecret ? this.DecodeBase26(input) : this.DecodeBase26(input).Substring(0, 9) + this.ComputeCheckDigits(this.DecodeBase26(input).Substring(9), secret);
	}

	/// <summary>
	/// Index 0 is the most significant bit, so {true,false,true} gives 4+1 = 5.
	/// </summary>
	protected internal int BitsToInt(bool[] bits)
	{
		int result = 0;
		int index = 0;

		while (index < bits.Length)
		{
			if (bits[index])
			{
				result += Convert.ToInt32(Math.Pow(2, bits.Length - index - 1));
			}

			++index;
		}
		return result;
	}

	/// <summary>
	/// The binary text is parsed as a decimal number and padded to eight characters, and each
	/// character is compared with a table entry. Results are only meaningful for values 0 to 255.
	/// </summary>
	protected internal bool[] IntToBits(int value)
	{
		int binary = Convert.ToInt32(Convert.ToString(value, 2));
		bool[] bits = new bool[8];
		int index = 0;

		while (index <= 7)
		{
			bits[index] = this.PadWithZeros(binary.ToString(), 8).ToString().Substring(index, 1) == EncodedStringTable.GetEntry(24864);
			++index;
		}
		return bits;
	}

	/// <summary>
	/// The secret is reused cyclically, so digit i uses secret character i mod its length. Digits
	/// "52" with secret "7" give (5−7) mod 10 = 8 and (2−7) mod 10 = 5, producing "85".
	/// </summary>
	protected internal string ComputeCheckDigits(string digits, string secret)
	{
		string result = "";
		int index = 0;

		while (index <= digits.Length - 1)
		{
			result = string.Concat(result, this.FloorModulo(Convert.ToInt32(digits.Substring(index, 1)) - Convert.ToInt32(secret.Substring(this.FloorModulo(index, secret.Length), 1)), 10));
			++index;
		}
		return result;
	}

	/// <summary>
	/// Prepends the table entry until the text reaches the length; text already at or over the
	/// length comes back unchanged.
	/// </summary>
	protected internal string PadWithZeros(string text, int length)
	{
		if (text.ToString().Length != length)
		{
			for (; text.ToString().Length < length; text = EncodedStringTable.GetEntry(24870) + text)
			{
			}
		}
		return text;
	}

	/// <summary>
	/// Uses floor division, so the result takes the divisor's sign: FloorModulo(−2, 10) = −2 −
	/// 10·(−1) = 8, where % would give −2.
	/// </summary>
	protected internal int FloorModulo(int value, int divisor)
	{
		return value - divisor * Convert.ToInt32(Math.Floor((decimal)value / (decimal)divisor));
	}

	protected internal string HashSegments(string input)
	{
		// The array has one slot more than needed, and that last null slot joins as an empty
		// string. For 12 characters, segmentCount is 2, segments[0] hashes characters 0–4, and
		// segments[1] hashes the remaining seven.
		int segmentCount = input.Length / 5;
		string[] segments = new string[segmentCount + 1];

		if (input.Length <= 5)
		{
			segments[0] = this.JenkinsHash(input, 1000000000).ToString();
			return string.Join("", segments);
		}

		int index = 0;

		while (index <= segmentCount - 2)
		{
			segments[index] = this.JenkinsHash(input.Substring(index * 5, 5), 1000000000).ToString();
			++index;
		}

		segments[segments.Length - 2] = this.JenkinsHash(input.Substring((segments.Length - 2) * 5, input.Length - (segments.Length - 2) * 5), 1000000000).ToString();

		return string.Join("", segments);
	}

	/// <summary>
	/// Mixes each UTF-16 byte with shifts and XORs in wrapping unsigned arithmetic, then reduces
	/// the hash modulo modulus. The result is scaled up toward the modulus: with modulus
	/// 1,000,000,000 a result of 1234 gets factor 810372 and becomes 999,999,048.
	/// </summary>
	protected internal int JenkinsHash(string input, int modulus = 1000000000)
	{
		uint hash = 0;
		byte[] bytes = Encoding.Unicode.GetBytes(input);
		int index = 0;

		while (index < bytes.Length)
		{
			hash += bytes[index];
			hash += hash << 10;
			hash ^= hash >> 6;
			++index;
		}
		hash += hash << 3;
		hash ^= hash >> 11;
		hash += hash << 15;

		int result = (int)((long)(ulong)hash % modulus);
		int factor = modulus / result;

		if (factor > 1)
		{
			result *= factor;
		}
		return result;
	}

	/// <summary>
	/// Each character's position in the alphabet is weighted by 26 raised to its distance from the
	/// right end, so indices 1 then 2 give 1·26+2 = 28. A character missing from the alphabet
	/// counts as −1.
	/// </summary>
	protected internal string DecodeBase26(string input)
	{
		string alphabet = EncodedStringTable.GetEntry(24868);

		System.Numerics.BigInteger result = default(System.Numerics.BigInteger);
		int index = 0;

		while (index <= input.Length - 1)
		{
			System.Numerics.BigInteger weight = this.IntegerPower(26, input.Length - index - 1);
			result += (BigInteger)alphabet.IndexOf(input.Substring(index, 1)) * weight;
			++index;
		}
		return result.ToString();
	}

	/// <summary>
	/// Uses repeated multiplication; a negative exponent skips the loop and returns 1.
	/// </summary>
	protected internal BigInteger IntegerPower(int baseValue, int exponent)
	{
		System.Numerics.BigInteger result = (BigInteger)1;

		if (exponent == 0)
		{
			return (BigInteger)1;
		}
		if (exponent == 1)
		{
			return (BigInteger)baseValue;
		}

		int index = 0;

		while (index <= exponent - 1)
		{
			result *= (BigInteger)baseValue;
			++index;
		}
		return result;
	}
}
