/*
 * Holds character-set constants and two static helpers: a 32-bit string hash and a byte transform
 * that rewrites data in groups of four by swapping nibbles among the bytes of each group.
 */
using System;

namespace ZaltaVex.Licensing.v3.CommandLineManager
{
    internal sealed class Toolbox
    {
        internal const string SafeBigRadix = "0A1B2C3D4E5F6G7H8I9JSKTLUMVNWOXPYQR";
        internal const string DefaultRadix = "012345689ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz!@#$%^*()_+-=[]{}|;:,.?/`~";
        internal const string MessyDefaultRadix = "7$,lsj*0mkyL._JV3b{Y;^HO~nSK8W@?[w`9F%RP(!qiC52DA&/4v:p)ZcU-6T|Med§GN=g'hoE}+]zQBft¶ax#rI1X";
        internal const string AlphaNumericRadix = "012345689ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

        private Toolbox() { }

        internal static int GetHashCode(string s)
        {
            // Each step multiplies by 33 (shift by 5 plus itself) and XORs in the next character,
            // so an empty string returns 5381.
            uint hash = 5381;
            int n = s.Length;
            for (int i = 0; i < n; ++i)
            {
                hash = ((hash << 5) + hash) ^ s[i];
            }
            return (int)hash;
        }

        internal static byte[] Scramble(byte[] b, int index, int count)
        {
            byte[] retval = new byte[b.Length];

            int limit;
            // int.MaxValue means "to the end", which avoids the overflow index + count would
            // cause.
            if (count == int.MaxValue)
                limit = count;
            else
                limit = index + count;

            // A negative sum from overflow also removes the upper bound.
            if (limit < 0)
                limit = int.MaxValue;

            // Fill anything before the indexed point
            if (index > 0)
                Buffer.BlockCopy(b, 0, retval, 0, index);

            int i = index;
            // The end check is per group, so a group that starts before limit is fully rewritten
            // even when it reaches past index + count.
            for (; i < limit; i += 4)
            {
                // A trailing group shorter than four bytes is never rewritten; for length 10 and
                // index 0, groups start at 0 and 4, and bytes 8–9 are copied unchanged below.
                if (i + 4 > retval.Length)
                    break;

                // Each output byte takes one input byte's high nibble as its low nibble and
                // another's low nibble as its high nibble, since the cast drops bits above 8.
                retval[i] = (byte)((b[i + 1] >> 4) | (b[i + 3] << 4));
                retval[i + 1] = (byte)((b[i + 2] >> 4) | (b[i] << 4));
                retval[i + 2] = (byte)((b[i + 3] >> 4) | (b[i + 1] << 4));
                retval[i + 3] = (byte)((b[i] >> 4) | (b[i + 2] << 4));
            }

            if (i < b.Length)
                Buffer.BlockCopy(b, i, retval, i, b.Length - i);

            return retval;
        }

        internal static byte[] Scramble(byte[] b)
        {
            return Scramble(b, 0, b.Length);
        }
    }
}
