using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Provides the add-in's strings by id.
/// </summary>
/// <remarks>
/// The resource holds a three-byte cipher header followed by the enciphered UTF-8 text of Texts/StringTable.txt:
/// one record a line, the id, an equals sign and the string. The build enciphers it with the inverse of
/// <see cref="StreamCipher.ApplyCipher"/>.
/// </remarks>
static class StringTable
{
    static Dictionary<int, string> strings;

    /// <summary>
    /// Gets the string stored under the id.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <returns>The string.</returns>
    /// <exception cref="DecodeException">The resource holds no string under the id.</exception>
    public static string Get(int id)
    {
        string text;

        if (!Load().TryGetValue(id, out text))
        {
            // OnItemWrite catches this as DecodeException.
            throw new DecodeException();
        }

        return text;
    }

    /// <summary>
    /// The lock makes one caller read and parse the resource. Every later call gets the cached
    /// dictionary.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    static Dictionary<int, string> Load()
    {
        if (strings != null)
        {
            return strings;
        }

        Stream stream = ResourceHelper.GetResourceStream();
        BinaryReader reader = new BinaryReader(stream);
        byte[] header = reader.ReadBytes(3);
        // Reads everything after the 3-byte header. The cast requires a resource shorter than 2
        // GB.
        byte[] data = reader.ReadBytes((int)stream.Length - header.Length);
        Dictionary<int, string> records = new Dictionary<int, string>();

        foreach (string line in Encoding.UTF8.GetString(StreamCipher.ApplyCipher(header, data)).Split('\n'))
        {
            int separator = line.IndexOf('=');

            if (separator > 0)
            {
                // Only the first '=' splits, so the value may contain more. Lines without '=', or
                // starting with it, are skipped. A later duplicate id overwrites an earlier one,
                // and a non-numeric id throws FormatException.
                records[int.Parse(line.Substring(0, separator))] = line.Substring(separator + 1);
            }
        }

        strings = records;
        return strings;
    }
}

/// <summary>
/// The exception that is thrown when a string cannot be decoded.
/// </summary>
sealed class DecodeException : System.Exception
{
}
