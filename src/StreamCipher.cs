/// <summary>
/// Applies the stream transformation to a data block.
/// </summary>
static class StreamCipher
{
    public static byte[] ApplyCipher(byte[] header, byte[] data)
    {
        byte salt = header[1];
        int length = data.Length;
        // Binary plus binds tighter than XOR, so this is (length + 11) ^ (salt + 7).
        byte previous = (byte)(length + 11 ^ salt + 7);
        uint state = (header[0] | (uint)header[2] << 8) + ((uint)previous << 3);
        ushort random = 0;

        for (int index = 0; index < length; index++)
        {
            // A new linear congruential step runs every second byte; its low byte masks the even
            // index and its next byte the odd one.
            if ((index & 1) == 0)
            {
                state = state * 214013u + 2531011u;
                random = (ushort)(state >> 16);
            }

            byte mask = (byte)random;
            random >>= 8;

            byte current = data[index];
            data[index] = (byte)(current ^ salt ^ previous + 3 ^ mask);
            // The chain uses the input byte; data is changed in place and returned.
            previous = current;
        }

        return data;
    }
}
